/*
 * Lists other games and opens the store page of the chosen one, or returns to the main menu on its
 * button or the back key.
 */
using Assets.Scripts.Managers;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class OtherGamesView : ViewBase
    {
        public MainMenuView MainMenuView;
        public ProductLinksManager ProductLinksManager;

        public void OnGoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }

        protected override void OnBackKey()
        {
            OnGoToMainMenu();
        }

        public void OpenProduct(OtherGameItem otherGameItem)
        {
            // Uses the item's ProductId, which UpdateStrings must have filled beforehand.
            var url = ProductLinksManager.GetIOSApplicationUrl(otherGameItem.ProductId);
            Application.OpenURL(url);
        }
    }
}
