namespace WiseJComboBug
{
    public static class globals
    {
        /// <summary>
        /// Kept in the user's session, so each session has its own; starts as Language1 until set.
        /// </summary>
        public static LanguageEnum CurrentLanguage
        {
            get { return Wisej.Web.Application.Session.CurrentLanguage ?? default(LanguageEnum); }
            set { Wisej.Web.Application.Session.CurrentLanguage = value; }
        }
    }
}
