using Xunit;

// The engine stand-in's world is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
