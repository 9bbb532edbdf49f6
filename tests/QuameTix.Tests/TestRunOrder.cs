using Xunit;

// Test classes run one at a time: WinForms under Mono has one message loop shared by all threads,
// V6CommObject keeps one static gateway link, and the web service stand-in listens on a fixed port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
