using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace HTKKDanhmuc
{
    /// <summary>A catalogue (danh mục): &lt;danhmuc type=".."&gt;&lt;items&gt;&lt;item id ma ten .../&gt;</summary>
    public class danhmuc
    {
        [XmlAttribute] public string type { get; set; }
        [XmlArray("items"), XmlArrayItem("item")] public List<item> items { get; set; } = new List<item>();
    }

    /// <summary>A catalogue entry; the screen shows its fields by name (dmconfig cell/@field).</summary>
    public class item
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string ma { get; set; }
        [XmlAttribute] public string ten { get; set; }
        [XmlAttribute] public string dvt { get; set; }
        [XmlAttribute] public string thuesuat { get; set; }
        [XmlAttribute] public string matieumuc { get; set; }
        /// <summary>The lowest price of an environmental fee item (the BVMT catalogue's column, ConvertCatalogue_BVMT_CF).</summary>
        [XmlAttribute] public string giatoithieu { get; set; }
        [XmlAttribute] public string bold { get; set; }
        [XmlAttribute] public string check { get; set; }
    }

    /// <summary>How catalogues show on the registration screen: /dmconfig/dmcfs/dmcf/cells/cell.</summary>
    public class dmconfig
    {
        [XmlArray("dmcfs"), XmlArrayItem("dmcf")] public List<dmcf> dmcfs { get; set; } = new List<dmcf>();

        public string ToXML()
        {
            return new HTKKSerializer.Serializer().Serialize(this);
        }
    }

    /// <summary>The layout of one catalogue type: first row, check box column, ticked ids ("~id~").</summary>
    public class dmcf
    {
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string start { get; set; }
        [XmlAttribute] public string checkbox { get; set; }
        [XmlAttribute] public string active { get; set; }
        [XmlArray("cells"), XmlArrayItem("cell")] public List<cell> cells { get; set; } = new List<cell>();
    }

    /// <summary>A column of a catalogue: its letter, the item field shown and the control type ("16" number).</summary>
    public class cell
    {
        [XmlAttribute] public string col { get; set; }
        [XmlAttribute] public string field { get; set; }
        [XmlAttribute] public string ctltype { get; set; }
    }
}

namespace HTKKSerializer
{
    /// <summary>XML (de)serialisation of the catalogue classes.</summary>
    public class Serializer
    {
        public T Deserialize<T>(string xml) where T : class
        {
            using (StringReader reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public string Serialize<T>(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
