// The app data of the SE framework's demo (Config/AppDataController names DemoAppData): a start count,
// saved in AppData.xml, in two versions of its wrapper.
public class DemoAppData : SEIAppData
{
	SEIAppDataWrapper wrapper;

	public void SetDataWrapper(SEIAppDataWrapper dataWrapper)
	{
		wrapper = dataWrapper ?? new DemoAppDataV2();
	}

	public SEIAppDataWrapper GetDataWrapper()
	{
		return wrapper;
	}
}

// The first version of the saved data: a start count named Runs.
public class DemoAppDataV1 : SEIAppDataWrapper
{
	public int Runs;

	public SEIAppDataWrapper MapToNextVersion()
	{
		return new DemoAppDataV2 { Starts = Runs };
	}
}

// The current version.
public class DemoAppDataV2 : SEIAppDataWrapper
{
	public int Starts;

	public SEIAppDataWrapper MapToNextVersion()
	{
		return null;
	}
}
