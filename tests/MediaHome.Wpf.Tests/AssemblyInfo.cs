using Xunit;

// Logger's file settings are static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
