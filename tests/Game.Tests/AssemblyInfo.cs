// The engine stand-in's world (objects, time, player prefs) is static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
