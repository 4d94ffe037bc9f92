/*
 * Looks up translated UI text through the I2 localization manager. Each property translates on
 * every read, so its value follows the current language without caching. Categories map to term
 * keys through GetTerm, which throws for any category without a case, and Get translates that key.
 * Callers that need only the key, for example to bind it to a localize component, can use GetTerm
 * directly.
 */
using I2.Loc;
using System;


namespace Assets.Scripts
{
    public static class LocTerms
    {
        /// <summary>
        /// Reads LocalizationManager on every access, so a language switch changes the next value
        /// returned.
        /// </summary>
        public static string Lesson { get { return LocalizationManager.GetTermTranslation("general_text_lesson"); } }

        public static string Question { get { return LocalizationManager.GetTermTranslation("general_text_question"); } }

        public static string AllAnswersCorrect { get { return LocalizationManager.GetTermTranslation("improve_knowledge_text_all_answered_correctly_old"); } }

        public static string OneWrongAnswer { get { return LocalizationManager.GetTermTranslation("improve_knowledge_text_1_question_answered_wrong"); } }

        public static string WrongAnswers { get { return LocalizationManager.GetTermTranslation("improve_knowledge_text_questions_answered_wrong"); } }

        public static string Profile { get { return LocalizationManager.GetTermTranslation("profile_text_profile"); } }

        public static string AverageKQ { get { return LocalizationManager.GetTermTranslation("statisctics_text_average_kq"); } }

        public static string HighestKQ { get { return LocalizationManager.GetTermTranslation("statisctics_text_highest_kq"); } }

        public static string YourStrength { get { return LocalizationManager.GetTermTranslation("statisctics_text_strengths"); } }

        public static string YourWeaknesses { get { return LocalizationManager.GetTermTranslation("statisctics_text_weaknesses"); } }

        public static string LessonNumberResult { get { return LocalizationManager.GetTermTranslation("lesson_result_text_lesson_number_results"); } }

        /// <summary>
        /// Returns the term key, not translated text. Literature maps to the art-and-literature key
        /// and Movies to the film key.
        /// </summary>
        public static string GetTerm(Category category)
        {
            switch (category)
            {
                case Category.Geography:
                    return "category_text_geography";
                case Category.History:
                    return "category_text_history";
                case Category.Literature:
                    return "category_text_art_literature";
                case Category.Miscellaneous:
                    return "category_text_miscellaneous";
                case Category.Movies:
                    return "category_text_film";
                case Category.Music:
                    return "category_text_music";
                case Category.Politics:
                    return "category_text_politics";
                case Category.Science:
                    return "category_text_science";
                case Category.Sports:
                    return "category_text_sports";
                case Category.Technology:
                    return "category_text_technology";
                default:
                    // Any Category value without a case here throws at runtime, from both GetTerm
                    // and Get.
                    throw new Exception("Not supported category: " + category);
            }
        }

        /// <summary>
        /// Same switch as GetTerm, so unsupported categories throw here as well.
        /// </summary>
        public static string Get(Category category)
        {
            return LocalizationManager.GetTermTranslation(GetTerm(category));
        }
    }
}
