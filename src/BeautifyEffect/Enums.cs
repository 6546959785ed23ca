/*
 * Beautify quality levels, 0 to 2, and TMO choices Linear 0 and ACES 10.
 */
namespace BeautifyEffect {

	public enum BEAUTIFY_QUALITY {
		BestQuality = 0,
		BestPerformance = 1,
		Basic = 2
	}

	public enum BEAUTIFY_TMO {
		Linear = 0,
		ACES = 10
	}

}
