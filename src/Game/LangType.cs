namespace Game
{
    /// <summary>
    /// Text language. Stored in master data (I18nMessage.Lang); Ja is the default value 0.
    /// </summary>
    public enum LangType
    {
        Ja = 0,
    }
}
