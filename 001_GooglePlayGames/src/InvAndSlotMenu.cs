using UnityEngine;

namespace Galretix.Framework.NorroNor
{
    /// <summary>
    /// InventoryScene's start: sets up the slot machine, the three galleries of collectable items
    /// and the gallery page where pieces are bought, then shows the page GameData.CurrentMenuPage
    /// names (SLOT_MECHINE or INVENTORY_MENU). Back leaves a gallery page for the galleries, and
    /// the galleries or the slot machine for the main menu.
    /// </summary>
    public class InvAndSlotMenu : MonoBehaviour
    {
        public GameObject SlotMechinePage;
        public GameObject InventoryPage;
        public GameObject GalleryPage;

        public SlotMechine slotMechine;
        public GallerySelection gallerySelection;
        public TeamGallery teamGallery;
        public StadiumGallery stadiumGallery;
        public EffectGallery effectGallery;

        /// <summary>
        /// Set by the gallery page before it goes back, so the galleries redraw the pieces bought.
        /// </summary>
        [HideInInspector]
        public bool isBackButton;

        private MenuPage currentPage;

        private void Start()
        {
            DatabaseManager dataBaseManager = gameObject.AddComponent<DatabaseManager>();
            dataBaseManager.LoadDatabase(DatabaseType.EffectDatabase);
            dataBaseManager.LoadDatabase(DatabaseType.StadiumDatabase);
            dataBaseManager.LoadDatabase(DatabaseType.TeamDatabase);
            dataBaseManager.LoadDatabase(DatabaseType.ItemDatabase);
            ItemDatabase itemDatabase = dataBaseManager.ItemDatabase;

            slotMechine.SetItemDataBase = itemDatabase;
            slotMechine.SetTeamDatabase = dataBaseManager.TeamDatabase;
            slotMechine.Initialization();

            gallerySelection.invAndSlotMenu = this;
            gallerySelection.SetIteamDataBase = itemDatabase;
            gallerySelection.unlockSystem.Init(itemDatabase);

            teamGallery.SetIteamDataBase = itemDatabase;
            teamGallery.OnGallery = OnTeamGallery;
            teamGallery.Initialization();
            stadiumGallery.SetIteamDataBase = itemDatabase;
            stadiumGallery.OnGallery = OnStadiumGallery;
            stadiumGallery.Initialization();
            effectGallery.SetIteamDataBase = itemDatabase;
            effectGallery.OnGallery = OnEffectGallery;
            effectGallery.Initialization();

            BackNavigation.Instance.RegisterEvent(OnBack);
            CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
            Load(GameDataManager.Instance.GameData.CurrentMenuPage);
        }

        /// <summary>
        /// Shows the page: SLOT_MECHINE, INVENTORY_MENU (the galleries) or INVENTORY_GALLERY;
        /// MAIN loads the main menu.
        /// </summary>
        public void Load(MenuPage page)
        {
            currentPage = page;
            GameDataManager.Instance.GameData.CurrentMenuPage = page;
            SlotMechinePage.SetActive(page == MenuPage.SLOT_MECHINE);
            InventoryPage.SetActive(page == MenuPage.INVENTORY_MENU);
            GalleryPage.SetActive(page == MenuPage.INVENTORY_GALLERY);
            teamGallery.uiScrolling.Interactable = stadiumGallery.uiScrolling.Interactable = effectGallery.uiScrolling.Interactable = page == MenuPage.INVENTORY_MENU;
            if (page == MenuPage.INVENTORY_MENU && isBackButton)
            {
                isBackButton = false;
                teamGallery.Reset();
                stadiumGallery.Reset();
                effectGallery.Reset();
            }
            else if (page == MenuPage.MAIN)
            {
                BackNavigation.Instance.ClearDelegate();
                LoadingManager.Instance.LoadLevel("MainMenu", 0.8f);
            }
        }

        /// <summary>
        /// The back button and Android's back.
        /// </summary>
        public void OnBack()
        {
            if (currentPage == MenuPage.INVENTORY_GALLERY)
            {
                if (gallerySelection.onBackButton.interactable)
                {
                    gallerySelection.OnBack();
                }
            }
            else
            {
                GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
                Load(MenuPage.MAIN);
            }
        }

        /// <summary>
        /// The team gallery's tap on a locked team, and its next button.
        /// </summary>
        public void OnTeamGallery()
        {
            OpenGallery(teamGallery.GetMainSlotItemData(), PuzzleType.TEAM);
        }

        public void OnStadiumGallery()
        {
            OpenGallery(stadiumGallery.GetMainSlotItemData(), PuzzleType.STADIUM);
        }

        public void OnEffectGallery()
        {
            OpenGallery(effectGallery.GetMainSlotItemData(), PuzzleType.EFFECT);
        }

        private void OpenGallery(ItemData item, PuzzleType puzzleType)
        {
            GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
            Load(MenuPage.INVENTORY_GALLERY);
            gallerySelection.Initialization(item, puzzleType);
        }
    }
}
