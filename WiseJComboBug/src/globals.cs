namespace WiseJComboBug
{
    public static class globals
    {
        /// <summary>
        /// Static and shared process-wide; starts as Language1 until set.
        /// </summary>
        private static LanguageEnum _CurrentLanguage;
        public static LanguageEnum CurrentLanguage
        {
            get { return _CurrentLanguage; }
            set { _CurrentLanguage = value; }
        }
    }
}
