using Xunit;

// WinForms under Mono runs one message loop at a time: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
