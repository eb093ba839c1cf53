// The model keeps process-wide load state (Survey.Loading, Survey.ClientLoad), as the program does:
// test classes run one after another, not side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
