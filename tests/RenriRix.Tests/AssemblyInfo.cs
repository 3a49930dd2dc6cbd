using Xunit;

// The controller keeps its configuration in static managers: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
