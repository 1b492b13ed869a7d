/*
 * Declares task option flags; the three OnlyOn values are sums of two NotOn bits, e.g.
 * OnlyOnRanToCompletion 393216 = 131072 + 262144.
 */
namespace System.Threading.Tasks
{
	public enum TaskContinuationOptions
	{
		None = 0,
		PreferFairness = 1,
		LongRunning = 2,
		AttachedToParent = 4,
		NotOnRanToCompletion = 65536,
		NotOnFaulted = 131072,
		NotOnCanceled = 262144,
		OnlyOnRanToCompletion = 393216,
		OnlyOnFaulted = 327680,
		OnlyOnCanceled = 196608,
		ExecuteSynchronously = 524288
	}
	public enum TaskCreationOptions
	{
		None = 0,
		PreferFairness = 1,
		LongRunning = 2,
		AttachedToParent = 4
	}
}
