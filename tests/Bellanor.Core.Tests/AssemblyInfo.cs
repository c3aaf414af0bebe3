using Xunit;

// KoAnalytics, KoEvents, KoLogger and KoAssetLoader are static hubs shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
