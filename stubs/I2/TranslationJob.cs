// Stand-in for I2 Localization's TranslationJob: the type only (no translation service here).
namespace I2.Loc
{
    public class TranslationJob
    {
    }
}
