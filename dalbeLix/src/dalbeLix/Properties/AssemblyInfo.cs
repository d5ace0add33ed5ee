using log4net.Config;

// log4net reads its set-up (the Log.txt appender) from the <log4net> section of dalbeLix.exe.config.
[assembly: XmlConfigurator(Watch = true)]
