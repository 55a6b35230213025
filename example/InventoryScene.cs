/*
 * Builds the inventory scene's object tree in code. Build makes the canvas with InvAndSlotMenu and
 * an inactive Templates holder, then wires the slot machine page, the gallery page and the three
 * inventory galleries to their handlers. At resolves slash-separated paths, reusing children
 * already there and creating missing ones, so later calls can add parts to objects made earlier;
 * Get and Row are built on it. Order matters: the slot page's UnlockSystem is made before the
 * gallery page shares it, and the cell template is finished before the galleries receive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galretix.Framework.NorroNor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene "InventoryScene" as its scene file would build it: the canvas with InvAndSlotMenu and its three
/// pages, the slot machine (reels, lever, puzzle board, result, free-coins offer), the gallery page where
/// pieces are bought, and the team, stadium and effect galleries with their inactive templates.
/// </summary>
public static class InventoryScene
{
    /// <summary>
    /// Builds the scene; InvAndSlotMenu's Start then shows the page GameData names.
    /// </summary>
    public static void Build()
    {
        GameObject root = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        Canvas canvas = root.GetComponent<Canvas>();
        InvAndSlotMenu menu = root.AddComponent<InvAndSlotMenu>();
        GameObject templates = At(root, "Templates");
        // Everything made under Templates (Slot, Piece0-9, Cell) is inactive in the hierarchy, so
        // it can be copied without showing.
        templates.SetActive(false);
        GameObject slotTemplate = At(templates, "Slot");

        SlotMechine slot = menu.slotMechine = Get<SlotMechine>(root, "SlotMechinePage");
        menu.SlotMechinePage = slot.gameObject;
        slot.SlotTemplate = slot.UiTemplate = slotTemplate;
        // No main menu here (the back buttons go to InvAndSlotMenu): the reference is left None.
        slot.mainMenu = new GameObject("None").AddComponent<MainMenuScript>();
        // The field keeps a destroyed MainMenuScript, which Unity's == null comparison treats as
        // null.
        UnityEngine.Object.DestroyImmediate(slot.mainMenu.gameObject);
        slot.unlockSystem = slot.gameObject.AddComponent<UnlockSystem>();
        slot.SlotMachineCost = Get<Text>(root, "SlotMechinePage/Cost");
        // Row appends the index to the path, so this makes Reel0, Reel1 and Reel2.
        slot.slotScrollingList = Row<SlotMechineScrolling>(root, "SlotMechinePage/Reel", 3);
        slot.slotScrollingList.ForEach(r => r.uiScrolling = r.gameObject.AddComponent<UiScrolling>());
        slot.PiecesPrefabList = Enumerable.Range(0, 10).Select(i => At(templates, "Piece" + i)).ToList();
        // Called only to create each piece's Shape/Outline child; the returned object is
        // discarded.
        slot.PiecesPrefabList.ForEach(p => At(p, "Shape/Outline"));
        slot.PiecesPrefabList.ForEach(p => At(p, "Shape/Preview", typeof(Image)));
        slot.stick = Get<SlotMechineStick>(root, "SlotMechinePage/SlotMechineStick");
        slot.stick.canvas = canvas;
        slot.stick.Stick = (RectTransform)At(root, "SlotMechinePage/SlotMechineStick/Stick").transform;
        slot.stick.Ball = (RectTransform)At(root, "SlotMechinePage/SlotMechineStick/Ball").transform;
        slot.stick.Ball.anchoredPosition = new Vector2(0f, 200f);
        // Pointer down on the stick calls OnPress, and lifting it calls OnRelease.
        Scenes.Trigger(slot.stick.gameObject, slot.stick.OnPress, slot.stick.OnRelease);
        slot.puzzleAnimation = Get<PuzzleAnima>(root, "SlotMechinePage/Result");
        // Board and PieceBoard both point to the same object.
        slot.puzzleAnimation.Board = slot.PieceBoard = At(root, "SlotMechinePage/PieceBoard");
        // Called only to create Piece0 to Piece8 Images under PieceBoard; the list is discarded.
        Row<Image>(root, "SlotMechinePage/PieceBoard/Piece", 9);
        slot.puzzleAnimation.FullImage = Get<Image>(root, "SlotMechinePage/Result/Full");
        slot.puzzleAnimation.MessageText = Get<Text>(root, "SlotMechinePage/Result/Message");
        slot.FreeCoinsScript = Get<FreeCoins>(root, "SlotMechinePage/FreeCoins");
        slot.FreeCoinsScript.RewardText = Get<Text>(root, "SlotMechinePage/FreeCoins/Reward");
        slot.FreeCoinsScript.WatchButton = Get<Button>(root, "SlotMechinePage/FreeCoins/Watch");
        slot.FreeCoinsScript.WatchButton.onClick.AddListener(slot.FreeCoinsScript.OnWatch);
        Get<Button>(root, "SlotMechinePage/FreeCoins/Close").onClick.AddListener(slot.FreeCoinsScript.OnClose);
        // Deactivated only after its children and listeners are wired.
        slot.FreeCoinsScript.gameObject.SetActive(false);
        Get<Button>(root, "SlotMechinePage/Back").onClick.AddListener(menu.OnBack);

        GallerySelection gallery = menu.gallerySelection = Get<GallerySelection>(root, "GalleryPage");
        menu.GalleryPage = gallery.gameObject;
        gallery.OutlineList = Row<Image>(root, "GalleryPage/Outline", 9);
        gallery.BlackList = Row<Image>(root, "GalleryPage/Piece", 9);
        for (int i = 0; i < 9; i++)
        {
            // Each lambda needs its own copy; a lambda capturing i would see the value after the
            // loop ends, 9, on every click.
            int piece = i;
            gallery.BlackList[i].gameObject.AddComponent<Button>().onClick.AddListener(() => gallery.PiecesPressed(piece));
        }
        gallery.PreviewList = Row<Image>(root, "GalleryPage/Preview", 9);
        gallery.MaskingList = Row<Image>(root, "GalleryPage/Masking", 9);
        // Both fields hold one and the same list of nine null sprites, so a write through either
        // shows in the other.
        gallery.BlackSpriteList = gallery.HighlightSpriteList = new List<Sprite>(new Sprite[9]);
        // At returns the GameObject, so the Button is fetched from it on the next line.
        gallery.NextButton = At(root, "GalleryPage/NextButton", typeof(Button));
        gallery.NextButton.GetComponent<Button>().onClick.AddListener(gallery.OnNext);
        gallery.Heighlight1 = At(root, "GalleryPage/Highlight1");
        gallery.Heighlight2 = At(root, "GalleryPage/Highlight2");
        gallery.Heighlight3 = At(root, "GalleryPage/Highlight3");
        gallery.ItemTextBoxName = Get<Text>(root, "GalleryPage/Name");
        gallery.FullUnlockImage = Get<Image>(root, "GalleryPage/Full/Image");
        gallery.canvas = canvas;
        gallery.onBackButton = Get<Button>(root, "GalleryPage/Back");
        gallery.onBackButton.onClick.AddListener(menu.OnBack);
        gallery.ButtonList = new List<Button> { Get<Button>(root, "GalleryPage/OnePieceButton"), Get<Button>(root, "GalleryPage/RemainingButton"), Get<Button>(root, "GalleryPage/WholeItemButton") };
        // The listeners depend on ButtonList order: 0 one piece, 1 remaining, 2 whole item;
        // PurchaseButton2 and 3 are entries 1 and 2.
        gallery.ButtonList[0].onClick.AddListener(gallery.SinglePieces);
        gallery.ButtonList[1].onClick.AddListener(gallery.UnlockRemaining);
        gallery.ButtonList[2].onClick.AddListener(gallery.HighlightAll);
        gallery.PurchaseButton2 = gallery.ButtonList[1].gameObject;
        gallery.PurchaseButton3 = gallery.ButtonList[2].gameObject;
        gallery.PriceTag = Row<Text>(root, "GalleryPage/Price", 3);
        // Shares the UnlockSystem added to the slot machine page.
        gallery.unlockSystem = slot.unlockSystem;
        gallery.GrayScreen = At(root, "GalleryPage/Gray");

        // A gallery cell: Frame (Preview/A, Preview/B/Image, Pieces/0-8/Cover, Lock, Price) and Label/Name.
        GameObject cell = At(templates, "Cell", typeof(Button));
        At(cell, "Frame/Preview/A");
        // Creates B with a child A; the next line finds that same B and adds Image under it.
        At(cell, "Frame/Preview/B/A");
        At(cell, "Frame/Preview/B/Image", typeof(Image));
        // Creates Pieces/0/Cover to Pieces/8/Cover, each with an Image.
        Enumerable.Range(0, 9).ToList().ForEach(i => At(cell, "Frame/Pieces/" + i + "/Cover", typeof(Image)));
        At(cell, "Frame/Lock");
        At(cell, "Frame/Price");
        At(cell, "Label/Name", typeof(Text));
        menu.InventoryPage = At(root, "InventoryPage");
        Get<Button>(root, "InventoryPage/Back").onClick.AddListener(menu.OnBack);
        // All three galleries get the same slot and cell templates.
        menu.teamGallery = Gallery<TeamGallery>(root, "TeamGallery", slotTemplate, cell, menu.OnTeamGallery);
        menu.stadiumGallery = Gallery<StadiumGallery>(root, "StadiumGallery", slotTemplate, cell, menu.OnStadiumGallery);
        menu.effectGallery = Gallery<EffectGallery>(root, "EffectGallery", slotTemplate, cell, menu.OnEffectGallery);
    }

    /// <summary>
    /// A gallery on the inventory page: its carousel, the templates, where the cells go and its next button,
    /// which opens the pieces of the item in the main slot.
    /// </summary>
    static T Gallery<T>(GameObject root, string name, GameObject slotTemplate, GameObject cell, UnityAction open) where T : Component
    {
        // T is only bounded by Component, so the fields below are bound by name at run time; a
        // gallery type missing one of them throws RuntimeBinderException here.
        dynamic gallery = Get<T>(root, "InventoryPage/" + name);
        gallery.uiScrolling = gallery.gameObject.AddComponent<UiScrolling2>();
        gallery.SlotTemplate = slotTemplate;
        gallery.UiTemplate = cell;
        gallery.EmptyScrolling = At(root, "InventoryPage/" + name + "/Cells");
        // For "TeamGallery" this is InventoryPage/TeamGallery/Next/TeamGalleryNext.
        gallery.NextButton = Get<Button>(root, "InventoryPage/" + name + "/Next/" + name + "Next");
        gallery.NextButton.onClick.AddListener(open);
        // The dynamic value is converted back to T on return.
        return gallery;
    }

    /// <summary>
    /// The UI object at path under parent, made with the objects on the way, and the components added.
    /// </summary>
    public static GameObject At(GameObject parent, string path, params Type[] components)
    {
        // Each path segment is looked up among the current object's direct children only.
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null)
            {
                child = new GameObject(name, typeof(RectTransform)).transform;
                // False keeps the new child's local position, rotation and scale rather than its
                // world ones.
                child.SetParent(t, false);
            }
            t = child;
        }
        // Components are added on every call, whether the last object was found or made.
        Array.ForEach(components, c => t.gameObject.AddComponent(c));
        return t.gameObject;
    }

    static T Get<T>(GameObject root, string path) where T : Component
    {
        // Returns the first T on the object, the one just added unless an earlier call had already
        // added one.
        return At(root, path, typeof(T)).GetComponent<T>();
    }

    static List<T> Row<T>(GameObject root, string path, int count) where T : Component
    {
        // For path "GalleryPage/Outline" and count 9, the names are GalleryPage/Outline0 to
        // GalleryPage/Outline8.
        return Enumerable.Range(0, count).Select(i => Get<T>(root, path + i)).ToList();
    }
}
