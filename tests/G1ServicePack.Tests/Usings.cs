using Xunit;

// the pager stand-in and the libraries' static state are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
