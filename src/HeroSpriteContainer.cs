/*
 * Finds a preview sprite for a store item among a preview camera's children, or clones one from a
 * prefab, and then drives its visibility, position, scale, skin and animation. The constructor
 * picks the lookup by info.type: characters and sentai outfits search under the child named after
 * the runner prefab, and minion outfits under the fixed enemy child. A successful camera lookup
 * fills heroSpriteInstance, animHelper and heroLockedIcon and hides both objects. Deactivate saves
 * the playing animation and Activate replays it, so those calls pair up. Failures return false or
 * leave fields null rather than throwing.
 */
using UnityEngine;

namespace LORVINEX
{
	internal class HeroSpriteContainer
	{
		/// <summary>
		/// Name of the camera child that holds the minion preview, searched only for minion
		/// outfits.
		/// </summary>
		const string ENEMY_NAME = "Enemy_Stander";
		/// <summary>
		/// A skin name containing this substring falls back to the plain "PlayerSprite" child.
		/// </summary>
		const string SKIN_DEFAULT_SUBSTRING = "Default";
		private GameObject heroSpriteRef;
		private Camera heroSpriteCamRef;
		private GameObject heroLockedIcon;
		
		private AnimatorHelper animHelper;
		/// <summary>
		/// Last requested or saved animation state, replayed by Activate; it stays null until
		/// SetSpriteInstanceTo or Deactivate runs.
		/// </summary>
		private string currentAnim;
		
		private ResourcesStore.Info heroInfo;
		private GameObject heroSpriteInstance;
		private SkinController skinController;
		/// <summary>
		/// True only when the sprite is a clone made by GetHeroSpriteFromPrefab, false when it is
		/// an existing camera child.
		/// </summary>
		private bool hasInstantiatedFromPrefab;

		/// <summary>
		/// On null arguments, a character without a runner prefab, or an unhandled type, this
		/// returns early with fields left null, so the getters give null and most setters return
		/// false.
		/// </summary>
		public HeroSpriteContainer (ResourcesStore.Info info, Camera heroSpriteCamRefArg)
		{
			if(info == null || heroSpriteCamRefArg == null)
			{
				Util.LogWarning("UICharStoreItemDisplay: HeroSpriteContainer info and/or cam is empty!");
				return;
			}
			
			if (info.type == ResourcesStore.Type.IAP_Char)
			{
				if(info.runnerPrefab == null)
				{
					return;
				}
				// heroInfo is stored before the lookup, so GetHeroInfo and GetIAPID still return
				// it if the sprite search then fails.
				this.heroInfo = info;
				this.heroSpriteRef = info.runnerPrefab;  
				this.heroSpriteCamRef = heroSpriteCamRefArg;
				
				if(!GetHeroSpriteFromCamera())
				{
					Util.LogDebug("UICharStoreItemDisplay: HeroSpriteContainer unable to obtain hero sprite; not hero type");
					return;
				}
			}
			else if (info.type == ResourcesStore.Type.IAP_MinionOutfit)
			{
				heroInfo = info;
				heroSpriteCamRef = heroSpriteCamRefArg;
				
				if(!GetMinionSpriteFromCamera())
				{
					Util.LogDebug("UICharStoreItemDisplay: not a minion type? aborting");
					return;
				}
			}
			else if (info.type == ResourcesStore.Type.IAP_SentaiOutfit)
			{
				heroInfo = info;
				heroSpriteRef = info.runnerPrefab;  
				heroSpriteCamRef = heroSpriteCamRefArg;
				
				// Passing referenceName selects the skin's own child by name; names containing the
				// default substring use "PlayerSprite".
				if(!GetHeroSpriteFromCamera(heroInfo.referenceName))
				{
					Util.LogDebug("UICharStoreItemDisplay: HeroSpriteContainer unable to obtain skin sprite for " + heroInfo.referenceName);
					return;
				}
			}
			else{
				Util.LogWarning("UICharStoreItemDisplay: inapplicable type for interactive display");
				return;
			}
		}
		
		private bool GetHeroSpriteFromCamera()
		{
			return GetHeroSpriteFromCamera(null);
		}

		/// <summary>
		/// Expects camera, then a child named like heroSpriteRef, then the sprite child. For
		/// example, a null name or "HeroDefault" looks up "PlayerSprite", while "RedSkin" looks up
		/// a child called "RedSkin".
		/// </summary>
		private bool GetHeroSpriteFromCamera(string spriteName)
		{
			if(heroSpriteCamRef == null)
			{
				return false;
			}
			if(heroInfo == null)
			{
				return false;
			}
			if(heroSpriteRef == null)
			{
				return false;
			}
			
			Transform camTransform = this.heroSpriteCamRef.transform;
			if(camTransform == null)
			{
				return false;
			}
			
			Transform heroRoot = camTransform.FindChild(heroSpriteRef.name);
			if(heroRoot == null)
			{
				return false;
			}
			string spriteChildName = null;
			if(  spriteName == null || 
			     spriteName.Contains(SKIN_DEFAULT_SUBSTRING))
			{
				spriteChildName = "PlayerSprite";
			}
			else{
				spriteChildName = spriteName;
			}
			Transform find_result = heroRoot.FindChild(spriteChildName);
			if(find_result == null)
			{
				return false;
			}
			heroSpriteInstance = find_result.gameObject;
			if(heroSpriteInstance == null)
			{
				return false;
			}
			
			this.animHelper = heroSpriteInstance.GetComponent<AnimatorHelper>();
			if(this.animHelper == null)
			{
				return false;
			}
			// hide for now
			heroSpriteInstance.SetActive(false);

			// The locked icon is required; if it is missing this returns false with the sprite and
			// animHelper already assigned.
			if(!GetHeroLockedIcon())
			{
				return false;
			}
			
			this.hasInstantiatedFromPrefab = false;
			
			return true;
		}

		
		private bool GetMinionSpriteFromCamera () 
		{
			if(heroSpriteCamRef == null)
			{
				return false;
			}
			if(heroInfo == null)
			{
				return false;
			}
			
			Transform camTransform = this.heroSpriteCamRef.transform;
			if(camTransform == null)
			{
				return false;
			}
			
			// Minion previews always use the same enemy object, with outfits switched later
			// through SkinController.
			Transform minionRoot = camTransform.FindChild(ENEMY_NAME);
			if(minionRoot == null)
			{
				Util.LogWarning("Could not find " + ENEMY_NAME + "in HeroSpriteCamera. aborting");
				return false;
			}
			Transform find_result = minionRoot.FindChild("Sprite");
			if(find_result == null)
			{
				return false;
			}
			this.animHelper = 	find_result.GetComponent<AnimatorHelper>();
			if(this.animHelper == null)
			{
				return false;
			}
			
			this.skinController = minionRoot.GetComponent<SkinController>();
			if(this.skinController == null)
			{
				return false;
			}
			
			// The tracked instance is the "Sprite" child, while the skin controller sits on the
			// root; SetPosition, Activate and Deactivate therefore act on the parent for minion
			// outfits.
			heroSpriteInstance = find_result.gameObject;

			// strip minionRoot of any game component to prevent any damage
			GameObject minionRootGO = minionRoot.gameObject;
			Object.Destroy(minionRootGO.GetComponent<CircleCollider2D>());
			Object.Destroy(minionRootGO.GetComponent<BoxCollider2D>());
			Object.Destroy(minionRootGO.rigidbody2D);
			Object.Destroy(minionRootGO.GetComponent<Enemy>());
			Object.Destroy(minionRootGO.GetComponent<Experience>());
			Transform jumptrigger = minionRoot.FindChild("JumpTrigger");
			if(jumptrigger != null)
			{
				Object.Destroy(jumptrigger.gameObject);
			}
				
			if(!GetHeroLockedIcon())
			{
				return false;
			}
			
			this.hasInstantiatedFromPrefab = false;
			
			return true;
		}
		
		private bool GetHeroLockedIcon()
		{
			if(heroSpriteCamRef == null)
			{
				return false;
			}
			
			Transform camTransform = this.heroSpriteCamRef.transform;
			if(camTransform == null)
			{
				return false;
			}
			
			Transform find_result = camTransform.FindChild("HeroLocked");
			if(find_result == null)
			{
				return false;
			}
			heroLockedIcon = find_result.gameObject;
			if(heroLockedIcon == null)
			{
				return false;
			}
			// hide for now
			SetLockedIcon(false);
			
			return true;
		}
		
		/// <summary>
		/// Clones the prefab's "PlayerSprite" child and replaces heroSpriteRef, heroSpriteInstance
		/// and animHelper. It does not look up the locked icon, so SetPosition succeeds only if an
		/// earlier camera lookup already found the icon.
		/// </summary>
		public bool GetHeroSpriteFromPrefab(GameObject prefab)
		{
			if(prefab == null)
			{
				return false;
			}
			
			heroSpriteRef = prefab;
			
			const string SPRITE_NAME_PLAYER = "PlayerSprite";
			Transform find_result = heroSpriteRef.transform.FindChild(SPRITE_NAME_PLAYER);
			if(find_result == null)
			{
				Util.LogWarning("UICharStoreItemDisplay: GetHeroSpriteFromPrefab: findChild " + SPRITE_NAME_PLAYER + " failed");
				return false;
			}
			
			heroSpriteInstance = (GameObject)GameObject.Instantiate(find_result.gameObject);
			if(heroSpriteInstance == null)
			{
				return false;
			}
			
			this.animHelper = heroSpriteInstance.GetComponent<AnimatorHelper>();
			if(this.animHelper == null)
			{
				return false;
			}
			NGUITools.SetActive(heroSpriteInstance, false);
			
			this.hasInstantiatedFromPrefab = true;
			
			return true;
		}

		public GameObject GetSpriteInstance()
		{
			return this.heroSpriteInstance;
		}

		public string GetIAPID()
		{
			if(this.heroInfo != null)
			{
				return this.heroInfo.idIAP;
			}
			return null;
		}
		public ResourcesStore.Info GetHeroInfo()
		{
			return this.heroInfo;
		}

		public AnimatorHelper GetAnimatorHelper()
		{
			return this.animHelper;
		}
		
		public bool SetPosition (Vector3 pos)
		{
			return SetPosition(pos, Vector3.zero);
		}
		/// <summary>
		/// The sprite goes to pos plus offset and the icon to pos alone. For example, pos (1,2,0)
		/// with offset (0,0.5,0) puts the sprite at (1,2.5,0) and the icon at (1,2,0).
		/// </summary>
		public bool SetPosition (Vector3 pos, Vector3 offset)
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			if(heroLockedIcon == null)
			{
				return false;
			}
			
			if(heroInfo.type == ResourcesStore.Type.IAP_MinionOutfit)
			{
				// parent pos
				heroSpriteInstance.transform.parent.position = pos + offset;
			}
			else{
				// hero ( sent. skins ) simply set their own Pos
				heroSpriteInstance.transform.position = pos + offset;
			}
			
			heroLockedIcon.transform.position = pos;
			
			return true;
		}
		
		public bool SetScale (Vector3 scale)
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			
			// For minion outfits this scales the "Sprite" child, not the enemy root.
			heroSpriteInstance.transform.localScale = scale;
			
			return true;
		}
		
		public bool SetSpriteVisibility (bool state)
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			
			NGUITools.SetActive(heroSpriteInstance, state);
			
			return true;
		}
		
		/// <summary>
		/// Shows the sprite and restarts currentAnim only when it is not already playing, resuming
		/// what Deactivate saved.
		/// </summary>
		public bool Activate()
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			if(animHelper == null)
			{
				return false;
			}
			
			if(heroInfo.type == ResourcesStore.Type.IAP_MinionOutfit)
			{
				// The parent is enabled first because a child stays hidden while its parent is
				// inactive.
				heroSpriteInstance.transform.parent.gameObject.SetActive(true);
				NGUITools.SetActive(heroSpriteInstance, true);
			}
			else{
				NGUITools.SetActive(heroSpriteInstance, true);
			}
			
			if(!this.animHelper.IsPlaying(currentAnim))
			{
				this.animHelper.SetAnimation(currentAnim, string.Empty);
			}
			
			return true; 
		}
		
		public bool Deactivate()
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			if(animHelper == null)
			{
				return false;
			}
			
			// The animation is read before hiding so that Activate can replay the same state.
			currentAnim = animHelper.GetCurrentAnimation();
			if(heroInfo.type == ResourcesStore.Type.IAP_MinionOutfit)
			{
				heroSpriteInstance.transform.parent.gameObject.SetActive(false);
			}
			heroSpriteInstance.SetActive(false);
			
			return true; 
		}
		
		public bool SetSpriteToRunning()
		{
			return SetSpriteInstanceTo("StoreRun");
		}
		public bool SetSpriteToPosing()
		{
			return SetSpriteInstanceTo("StorePose");
		}
		public bool SetSpriteToSilhouette()
		{
			return SetSpriteInstanceTo("StoreSilhouette");
		}
		
		/// <summary>
		/// Only the minion path sets skinController, so for character and sentai types this warns
		/// and returns false.
		/// </summary>
		public bool SetSkinTo(string skinName)
		{
			if(skinController == null)
			{
				Util.LogWarning("UICharStorItemDisplay: no skin controller initialized! aborting");
				return false;
			}
			return skinController.SetSkin(skinName);
		}
		
		public bool SetSpriteInstanceTo(string animState)
		{
			// Empty names are rejected before currentAnim changes, so a bad call keeps the saved
			// state.
			if(string.IsNullOrEmpty(animState))
			{
				return false;
			}
			if(heroSpriteInstance == null)
			{
				return false;
			}
			if(animHelper == null)
			{
				return false;
			}

			currentAnim = animState;
			// Skipping SetAnimation when the state is already playing avoids restarting it on
			// repeated calls.
			if(animHelper.IsPlaying(currentAnim))
			{
				return true;
			}
			return animHelper.SetAnimation(currentAnim, string.Empty); 
		}
		
		public bool SetLockedIcon(bool state)
		{
			if(heroLockedIcon == null)
			{
				return false;
			}
			NGUITools.SetActive(heroLockedIcon, state);
			return true;
		}
		
		/// <summary>
		/// Snaps the icon to the sprite's world position, which includes any offset SetPosition
		/// applied to the sprite.
		/// </summary>
		private bool UpdateLockIconPosition()
		{
			if(heroSpriteInstance == null)
			{
				return false;
			}
			if(heroLockedIcon == null)
			{
				return false;
			}
			heroLockedIcon.transform.position = heroSpriteInstance.transform.position;
			
			return true;
		}
	}
}
