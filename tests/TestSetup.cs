// Tests share the Unity stand-in's static player loop: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
