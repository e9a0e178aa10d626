using Xunit;

// The game's singletons live as long as the process, as in Unity: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
