/*
 * Beautify outline modes and presets; preset values step by ten, and Custom is 999.
 */
namespace BeautifyEffect {


	public enum BEAUTIFY_OUTLINE_MODE {
		Depth = 0,
		Sobel = 1
	}

	public enum BEAUTIFY_PRESET {
		Soft = 10,
		Medium = 20,
		Strong = 30,
		Exaggerated = 40,
		Custom = 999
	}

}
