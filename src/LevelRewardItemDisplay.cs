/*
 * Fills one UI row for a level reward: icon atlas and sprite, level number, reward name,
 * background tint and an optional milestone bar. The shorter Populate overloads each add one
 * default and pass on to the four-argument version: scale 1, the background colour captured in
 * Awake, and milestone progress -1. Populate also caches this object's TweenPosition. OnEnable and
 * OnDisable then switch that tween on and off, so they affect it only after the first Populate.
 * ToggleBurst shows or hides the optional burst object and reports whether one exists.
 */
using UnityEngine;

namespace LORVINEX
{
	public class LevelRewardItemDisplay : ALTBehaviour
	{
		// specify in inspector
		public UISprite icon;
		public UILabel levelNumber;
		[Tooltip("The word 'Label' itself")]
		public UILabel levelText;
		public UILabel rewardName;
		[Tooltip("needed for tinting purposes")]
		public UISprite background;
		[SerializeField]
		GameObject orangeBurst;
		[Tooltip("leave null if not milestone")]
		public UISlider milestoneBar;
		
		[Tooltip("added to x scale in icon resizing")]
		[SerializeField]
		float xScaleCorrection = 0.2f;
		
		/// <summary>
		/// Stays clear unless Awake finds a background and copies its inspector colour, which then
		/// becomes the tint used by the shorter Populate overloads.
		/// </summary>
		Color defaultColor = Color.clear; // to tint the background, if spec'd in the inspector
		
		// set to non-null to enable/disable
		TweenPosition tweener;
		
		// Use this for initialization
		void Awake()
		{
			if( background == null )
				return;
			
			defaultColor = background.color;
		}
		
		public void Populate( DataLevelRewards.Info info )
		{
			Populate( info, 1.0f );
		}
		
		public void Populate( DataLevelRewards.Info info, float elementScale )
		{
			Populate( info, elementScale, defaultColor );
		}
		
		public void Populate( DataLevelRewards.Info info, float elementScale, Color tint )
		{
			Populate( info, elementScale, tint, -1f );
		}
		
		public void Populate( DataLevelRewards.Info info, float elementScale, Color tint, float milestoneProgress )
		{
			// The x correction widens the icon relative to its height. With the default 0.2 and
			// elementScale 1, the scale is (1.2, 1, 0).
			Vector3 scale = new Vector3( elementScale + xScaleCorrection, elementScale, 0 );
			
			icon.transform.localScale = scale;
			
			// optional
			if( orangeBurst != null )
			{
				orangeBurst.transform.localScale = scale;
			}
			
			icon.atlas = info.GetAtlas();
			icon.spriteName = info.GetIcon();
			
			levelNumber.text = info.GetLevelReq().ToString();
			rewardName.text = info.GetLocName();
			
			tweener = GetComponent<TweenPosition>();
			
			// tint here
			background.color = tint;
			
			if( milestoneBar == null )
				return;
			
			// The default -1 falls outside 0 to 1, so the bar keeps its current value; a value
			// such as 1.5 is ignored in the same way.
			if( milestoneProgress >= 0.0f && milestoneProgress <= 1.0f )
			{
				milestoneBar.value = milestoneProgress;
			}
		}
		
		// font sizes
		public void SetFontSizes( int rewardLabelSize, int levelLabelSize, int levelNumberLabelSize )
		{
			// All three labels must be assigned; if any is missing, none of them is resized.
			if( levelText == null || levelNumber == null || rewardName == null )
				return;
			
			rewardName.fontSize = rewardLabelSize;
			levelText.fontSize = levelLabelSize;
			levelNumber.fontSize = levelNumberLabelSize;		
		}
		
		public bool ToggleBurst( bool value )
		{
			if( orangeBurst == null )
				return false;
			
			NGUITools.SetActive( orangeBurst, value );
			
			return true;
			
		}
		
		void FindOrangeBurst()
		{			
		    // FindChild searches only direct children of this transform for the exact name.
		    Transform burst = transform.FindChild( "OrangeBurst" );
			
			if( burst == null )
				return;
			
			orangeBurst = burst.gameObject;
			
			if( orangeBurst == null )
			{
				Util.LogWarning( "LevelRewardItemDisplay: orange burst not found" );
				return;
			}
			
			NGUITools.SetActive( orangeBurst, false );
		}
		
		void OnEnable()
		{
			Util.LogDebug( "ItemDisplay OnEnable" );
			
			// The tweener is null until Populate has run, so enabling the row earlier leaves any
			// tween untouched.
			if( tweener == null )
				return;

			tweener.enabled = true;
		}
		
		void OnDisable()
		{
			Util.LogDebug( "ItemDisplay OnDisable" );
			
			if( tweener == null )
				return;
			
			tweener.enabled = false;
		}

	}
}
