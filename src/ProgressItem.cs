/**
 * Pass progress information to ProgressController.
 */
public class ProgressItem
{

	/// <summary>
	/// The kinds of progress event an item can report.
	/// </summary>
	public enum ProgressItemType
	{
        DC_LETTER_COLLECTED, DC_COMPLETED, MISSION_COMPLETED, MISSION_SET_COMPLETED
	}

    /// <summary>
    /// Both data strings are optional and stay null when omitted. The properties are set only here,
    /// so an item is fixed after construction.
    /// </summary>
    public ProgressItem(ProgressItemType type, string data = null, string data2 = null)
	{
		Type = type;
        Data = data;
        Data2 = data2;
	}

	public ProgressItemType Type
	{
		get; private set;
	}

	public string Data
	{
		get; private set;
	}

    public string Data2
    {
        get; private set;
    }
    
}
