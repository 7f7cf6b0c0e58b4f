/*
 * Base for the game's 2D Toolkit cameras: wraps the tk2dCamera for screen conversions, FOV and
 * zoom, and drives one of two bloom effects, FxPro when DeviceInfo.GetAndroidAPILevel is 18 or
 * more and Unity BloomOptimized otherwise. ImageEffectSwitch snapshots the chosen effect's
 * settings, SetBloomValue changes them, and BloomValueInit puts the snapshot back.
 */
using UnityEngine;
using GameExtention;
using UnityStandardAssets.ImageEffects;
using FxProNS;

public class BaseCamera : BaseObject {

    #region variable
    [SerializeField] protected BloomOptimized bloom;
    [SerializeField] protected FxPro fxpro;
    /// <summary>
    /// Snapshot of the FxPro bloom taken by ImageEffectSwitch and read back by BloomValueInit.
    /// </summary>
    private BloomHelperParams fxpro_bloomparams = new BloomHelperParams();
    protected UnityBloomParams unity_bloomparams = new UnityBloomParams();
    #endregion

    #region Property
    public Camera GetCamera
    {
        get
        {
			return GetTK2DCamera.ScreenCamera; // プレビューモード時に誤操作を防ぐために変更
        }
    }

	/// <summary>
	/// Looked up from CacheGameObject once while the serialized field is empty, then reused.
	/// </summary>
	public tk2dCamera GetTK2DCamera
	{
		get
		{
			if(_camera == null)
			{
				_camera = CacheGameObject.GetComponent<tk2dCamera>();
			}
			return _camera;
		}
	}
    [SerializeField]tk2dCamera _camera;

	public float FOV
	{
		get
		{
			return GetTK2DCamera.CameraSettings.fieldOfView;
		}
		set
		{
			GetTK2DCamera.CameraSettings.fieldOfView = value;
		}
	}
    public float Zoom
    {
        get
        {
			return GetTK2DCamera.ZoomFactor;
        }
        set
        {
			GetTK2DCamera.ZoomFactor = value;
        }
    }

    #endregion

    #region method
    public void ImageEffectSwitch()
    {
        if(IsFxProUse())
        {
            fxpro.enabled = true;
            fxpro_bloomparams.BloomThreshold = fxpro.BloomParams.BloomThreshold;
            fxpro_bloomparams.BloomIntensity = fxpro.BloomParams.BloomIntensity;
            fxpro_bloomparams.BloomSoftness = fxpro.BloomParams.BloomSoftness;
        }
        else
        {
            unity_bloomparams.threshold = bloom.threshold;
            unity_bloomparams.intensity = bloom.intensity;
        }

        // Ensures one effect is on: on the FxPro path fxpro is already enabled, so bloom is
        // switched on only when neither one was running.
        if (!bloom.enabled && !fxpro.enabled) bloom.enabled = true;
    }

    public void SetBloomValue(float threshold, float intensity, float softness)
    {
        if(IsFxProUse() == false)
        {
            bloom.threshold = threshold;
            bloom.intensity = intensity;
        }
        else
        {
            fxpro.BloomParams.BloomThreshold = threshold;
            fxpro.BloomParams.BloomIntensity = intensity;
            fxpro.BloomParams.BloomSoftness = softness;
            // FxPro is re-initialized with Init(false) after each change, both here and when
            // restoring.
            fxpro.Init(false);
        }
    }
    public void SetBloomValue(float threshold)
    {
               // Intensity and softness stay as the effect in use has them.
               SetBloomValue(threshold, IsFxProUse() ? fxpro.BloomParams.BloomIntensity : bloom.intensity, fxpro.BloomParams.BloomSoftness);
    }
    /// <summary>
    /// Call only after ImageEffectSwitch: before it the snapshots hold zeros, so threshold 0 and
    /// intensity 0 would be written back.
    /// </summary>
    public void BloomValueInit()
    {
        if (IsFxProUse() == false)
        {
            bloom.threshold = unity_bloomparams.threshold;
            bloom.intensity = unity_bloomparams.intensity;
        }
        else
        {
            fxpro.BloomParams.BloomThreshold = fxpro_bloomparams.BloomThreshold;
            fxpro.BloomParams.BloomIntensity = fxpro_bloomparams.BloomIntensity;
            fxpro.BloomParams.BloomSoftness = fxpro_bloomparams.BloomSoftness;
            fxpro.Init(false);
        }
    }

    public bool IsFxProUse()
    {
		// Example: API level 17 picks Unity bloom, and level 18 picks FxPro.
		return DeviceInfo.GetAndroidAPILevel >= 18;
    }

    public void ImageEffectDisable()
    {
        if (fxpro.enabled) fxpro.enabled = false;
        if (bloom.enabled) bloom.enabled = false;
    }

    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
        return GetCamera.ScreenToWorldPoint(point);
    }

    public Ray ScreenPointToRay(Vector3 point)
    {
        return GetCamera.ScreenPointToRay(point);
    }

    /// <summary>
    /// Value type, so assigning its fields copies the numbers and later bloom changes do not alter
    /// the snapshot.
    /// </summary>
    protected struct UnityBloomParams
    {
        public float threshold;
        public float intensity;
    }

    #endregion


}
