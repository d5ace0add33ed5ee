/// <summary>
/// Plain holder for one number and one text. Until they are set, the number reads 0 and the text
/// reads null.
/// </summary>
public sealed class ValueHolder
{
	int _etDMId;
	string _etGroupCertId;
	public ValueHolder()
	{
        }

	public int GetNumber()
	{
            return this._etDMId;
	}

	public void SetNumber(int value)
	{
	    this._etDMId = value;
        }

	public string GetText()
	{
            return this._etGroupCertId;
	}

	public void SetText(string value)
	{
	    this._etGroupCertId = value;
	}
}
