/*
 * Settings categories, numbered from CAMERA 0 through LANGUAGE 5.
 */
namespace Settings
{
    public enum SettingsType
    {
        CAMERA,
        AUDIO,
        GFX,
        STEARING,
        MISC,
        LANGUAGE,
    }
}
