/*
 * Lists task lifecycle event types with explicit consecutive integer values.
 */
namespace Framework.Common.Tasks
{
	public enum TaskEventType 
	{
		Start = 20001,
		Complete = 20002,
		Fail = 20003
	}
}
