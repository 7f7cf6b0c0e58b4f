/*
 * Background camera that adds a blur component, an overlay object and a Gauss effect; the BgEffect
 * and BgGauss switches decide which of them IsUpEffect may touch, and IsGaussEnable limits Gauss
 * to capable devices.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BgCamera : BaseCamera {

    #region emun
    public enum BgEffect
    {
        OFF,
        ON
    }

    public enum BgGauss
    {
        OFF,
        ON
    }
    #endregion

    #region variable
    [SerializeField]GameObject upeffect_obj;
    [SerializeField]Gauss gauss;
    BlurOptimized blur;
	SpriteRenderer upeffect_sprite;
    public BgEffect bgeffect;
    public BgGauss bggauss;
    #endregion

    #region Property
    /// <summary>
    /// Needs Init first, since blur is fetched only there.
    /// </summary>
    public bool IsBlur
    {
        set
        {
            blur.enabled = value;
        }
        get
        {
            return blur.enabled;
        }
    }

    public bool IsUpEffect
    {
        get
        {
            bool isactive = false;
            if (upeffect_obj != null)
            {
                isactive = upeffect_obj.activeSelf;
            }
            return isactive;
        }

        // The overlay follows value only when bgeffect is ON, and Gauss only when bggauss is ON on
        // a device that passes IsGaussEnable; otherwise each keeps its state.
        set
        {
            if (upeffect_obj != null && bgeffect == BgEffect.ON)
            {
                upeffect_obj.SetActive(value);
            }

            if(gauss != null && bggauss == BgGauss.ON)
            {
                if(IsGaussEnable())
                {
                    gauss.enabled = value;
                }
            }
        }
    }

    /// <summary>
    /// Sets the overlay directly, ignoring bgeffect, and needs upeffect_obj to be assigned.
    /// </summary>
    public bool IsUpEffectObj
    {
        get
        {
            return upeffect_obj.activeSelf;
        }

        set
        {
            upeffect_obj.SetActive(value);
        }
    }
    #endregion

    #region method
    public void Init()
    {
        blur = CacheGameObject.GetComponent<BlurOptimized>();
        if (upeffect_obj != null) 
		{
			upeffect_sprite = upeffect_obj.GetComponent<SpriteRenderer>();
			upeffect_sprite.SetColor(0.6f);
		}
        if(!IsGaussEnable() && upeffect_sprite != null)
        {
            upeffect_sprite.SetColor(0.6f);
        }

        // Goes through the IsUpEffect setter, so with bgeffect OFF an active overlay stays on.
        if (IsUpEffect) IsUpEffect = false;
    }

    bool IsGaussEnable()
    {
		bool isandroid = DeviceInfo.GetAndroidAPILevel >= 18;

		// True unless the iPhone type string contains "iPhone4"; e.g. a device whose type contains
		// it and whose API level is below 18 gets false.
		bool isnotiphone4 = !DeviceInfo.GetiPhoneType.Contains("iPhone4");

        return isandroid || isnotiphone4;
    }
    #endregion
}
