/*
 * Declares the two unit systems and the five language choices.
 */
namespace MyWeight
{
    public enum EUnits { Metric, Imperial }
    public enum ELanguages { English, Polski, Deutsch, Ceske, Norsk }

}
