/// <summary>
/// Plain value holder with no checks. Until set, the name reads null and the numbers read 0.
/// </summary>
public sealed class RecordState
{
    public string GetInitName()
    {
        return this.InitName;
    }

    public void SetInitName(string rhs)
    {
        this.InitName = rhs;
    }

    public int GetProsupType()
    {
        return this.ProsupType;
    }

    public void SetProsupType(int rhs)
    {
        this.ProsupType = rhs;
    }

    public int GetAppType()
    {
        return this.AppType;
    }

    public void SetAppType(int rhs)
    {
        this.AppType = rhs;
    }

    public int GetSealOp()
    {
        return this.SealOp;
    }

    public void SetSealOp(int rhs)
    {
        this.SealOp = rhs;
    }

    private string InitName;

    private int ProsupType;

    private int AppType;

    private int SealOp;
}
