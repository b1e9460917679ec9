using UnityEngine;
using LORVINEX;

namespace Host {
	// Comics (J17): UIComics with one "ComicsNNN" group per comic of DataComics, each with its panels, all faded in
	// by tweens; the HQ gallery UIHQComics with its labels, preview, scroll grid and comic button prefab.
	public static partial class Scenes {
		const int ComicsCount = 3, ComicsPanels = 3;

		static void BuildComics(GameObject ui) {
			GameObject view = ui.transform.Find("UIComics").gameObject;
			UIComics comics = view.GetComponent<UIComics>();
			comics.widgetContinue = Obj("Continue", view, "UILabel").GetComponent<UIWidget>();
			for (int c = 1; c <= ComicsCount; c++) {
				GameObject group = Obj("Comics" + c.ToString("D3"), view, "UIWidget");
				Tween(group, 0, 0f, 1f);
				for (int p = 1; p <= ComicsPanels; p++) Tween(Obj("Panel" + p, group, "UISprite"), 0, 0f, 1f);
			}

			GameObject gallery = ui.transform.Find("UIHQComics").gameObject;
			UIHQComics hq = gallery.GetComponent<UIHQComics>();
			hq.comicsUI = view;
			hq.lblTitle = Obj("Title", gallery, "UILabel").GetComponent<UILabel>();
			hq.lblDescription = Obj("Description", gallery, "UILabel").GetComponent<UILabel>();
			hq.previewThumbnail = Obj("Preview", gallery, "UISprite").GetComponent<UISprite>();
			GameObject scroll = Obj("Scroll", gallery, "UIScrollView");
			hq.buttonScroll = scroll.GetComponent<UIScrollView>();
			hq.buttonGrid = Obj("Grid", scroll, "UIGrid");
			hq.buttonSlotPrefab = Engine.BuildAsset(() => {
				GameObject btn = new GameObject("ComicBtn");
				btn.AddComponent<UIButton>();
				DataComicBtn dcb = btn.AddComponent<DataComicBtn>();
				dcb.thumbnailSprite = Obj("ItemThumbnail", btn, "UISprite");
				dcb.selectedGO = Obj("Selected", btn, "UISprite");
				dcb.selectedGO.SetActive(false);
				dcb.lockedGO = Obj("Locked", btn, "UISprite");
				return btn;
			});
		}
	}
}
