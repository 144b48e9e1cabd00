using Xunit;

// The host, the service container and Messenger.Default are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
