/*
 * Converts categories to letters and back by their offset from 'A', so a list of categories can be
 * stored as a compact string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts {
    public class CategoryUtils {
        public static char ToChar(Category category) {
            // A category whose underlying value is 2 becomes 'A' + 2, which is 'C'.
            return (char)('A' + (int)category);
        }

        public static Category ToCategory(char c) {
            // Reverse of ToChar: 'C' - 'A' gives 2, and the character is cast without a range
            // check.
            return (Category)(c - 'A');
        }

        public static string ToString(IEnumerable<Category> categories) {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (Category category in categories) {
                stringBuilder.Append(ToChar(category));
            }
            return stringBuilder.ToString();
        }

        public static List<Category> ToCategories(string strCategories) {
            List<Category> categories = new List<Category>();
            foreach (char c in strCategories) {
                categories.Add(ToCategory(c));
            }
            return categories;
        }

        public static List<Category> GetAll() {
            return System.Enum.GetValues(typeof(Category)).Cast<Category>().ToList();
        }
    }
}
