using Xunit;

// The engine stand-in is one static world, as Unity's is: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
