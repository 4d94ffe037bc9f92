/*
 * Hands out sprites for question categories and difficulty levels, with one exception for French
 * profiles.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class SpriteResources : MonoBehaviour
    {
        public Sprite[] Categories;
        public Sprite NatureCategoryIcon;
        public Sprite[] Difficulties;

        public Sprite GetCategory(Category category)
        {
            // French profiles get a separate icon for the Technology category.
            if (category == Category.Technology && UserProfiles.Current.Language == Managers.LanguageEnum.French)
            {
                return NatureCategoryIcon;
            }

            // Indexed by the category's integer value, so the array order must follow the enum.
            return Categories[(int)category];
        }

        public Sprite GetDifficulty(int difficulty)
        {
            // Difficulty starts at 1, so level 1 reads element 0.
            return Difficulties[difficulty - 1];
        }
    }
}
