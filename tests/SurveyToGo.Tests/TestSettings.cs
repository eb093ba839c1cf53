// The model's load state (Survey.Loading, Survey.ClientLoad), the web-service settings, the config
// file and GenInfo are process-wide, as in the program: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
