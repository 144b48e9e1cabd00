// Stand-in for the Windows Runtime: Windows.System.Threading (work items on the .NET thread pool).
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.System.Threading
{
    public delegate void WorkItemHandler(IAsyncAction operation);

    public static class ThreadPool
    {
        public static Task RunAsync(WorkItemHandler handler)
        {
            return Task.Run(() => handler(new WorkItem()));
        }

        private sealed class WorkItem : IAsyncAction
        {
        }
    }
}
