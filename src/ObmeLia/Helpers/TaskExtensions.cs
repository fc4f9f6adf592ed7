namespace ObmeLia.Helpers;

public static class TaskExtensions
{
    /// <summary>Lets a task run on without awaiting it; its exception is observed so that it is not lost unobserved.</summary>
    public static void Forget(this Task task) =>
        task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
}
