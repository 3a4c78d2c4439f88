/*
 * Holds one entry's text in two languages. Each read of CurrentText returns the text that matches
 * the current global language.
 */
using System;

namespace WiseJComboBug
{
    public class comboItem
    {
        private string _lang1Text { get; set; } = "";
        private string _lang2Text { get; set; } = "";

        public comboItem(string sLang1Text, string sLang2Text)
        {
            _lang1Text = sLang1Text;
            _lang2Text = sLang2Text;
        }

        public String CurrentText
        {
            get
            {
                // Any value other than Language1 returns the second text.
                if (globals.CurrentLanguage == LanguageEnum.Language1)
                    return _lang1Text;
                else
                    return _lang2Text;
            }
        }
    }
}
