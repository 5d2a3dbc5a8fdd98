using Xunit;

// The game keeps static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
