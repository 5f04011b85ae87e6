namespace Framework.Common.Tasks
{
	public enum TaskEventType 
	{
		TaskStarted = 20001,
		TaskComplete = 20002,
		TaskFailed = 20003
	}
}
