/*
 * Adds extension methods to NGUI widgets: number-to-text for labels, and show/hide and colour or
 * alpha changes for labels and sprites. Any widget also gets edge and rect queries that read its
 * pivot to find where its sides lie in its parent's space.
 */
using UnityEngine;

public static class NGUIExtention
{
	#region UILabel Extension

	/// <summary>
	///    Sets the text.
	/// </summary>
	/// <param name="this">This.</param>
	/// <param name="value">Value.</param>
	/// <param name="format">Format.</param>
	public static void SetText(this UILabel _this, int value, string format =  "") {

		// An empty format falls back to the plain ToString, so SetText(7) gives 7 and SetText(7,
		// "d3") gives 007.
		_this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);

	}

	/// <summary>
	///    Sets the text.
	/// </summary>
	/// <param name="this">This.</param>
	/// <param name="value">Value.</param>
	/// <param name="format">Format.</param>
	public static void SetText(this UILabel _this, decimal value, string format =  "") {

		_this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);

	}

	/// <summary>
	///    Sets the text.
	/// </summary>
	/// <param name="this">This.</param>
	/// <param name="value">Value.</param>
	/// <param name="format">Format.</param>
	public static void SetText(this UILabel _this, float value, string format =  "") {

		_this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);
	}

    /// <summary>
    /// gameobjectを取り出してアクティブ非アクティブを制御
    /// </summary>
    /// <param name="_this"> このスクリプト </param>
    /// <param name="arg_flag"> 切り替えるフラグ </param>
    public static void SetActive(this UILabel _this, bool arg_flag)
    {

        // Switches the label's whole GameObject, so its children go with it.
        _this.gameObject.SetActive(arg_flag);

    }

    /// <summary>
	/// カラーを指定して変更
	/// </summary>
	public static void SetColor(this UILabel _this, Color arg_color)
    {

        _this.color = arg_color;

    }

    /// <summary>
	/// アルファ値を指定してカラーを変更
	/// </summary>
	public static void SetColor(this UILabel _this, float arg_alpha)
    {

        // Keeps the current red, green and blue and replaces only alpha.
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);

    }

    /// <summary>
	/// カラーとアルファ値を指定してカラーを変更
	/// </summary>
	public static void SetColor(this UILabel _this, Color arg_color, float arg_alpha)
    {

        // The alpha of arg_color is ignored; arg_alpha is used instead.
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);

    }
        #endregion

    #region UISprite Extension

    /// <summary>
    /// gameobjectを取り出してアクティブ非アクティブを制御
    /// </summary>
    /// <param name="_this"> このスクリプト </param>
    /// <param name="arg_flag"> 切り替えるフラグ </param>
    public static void SetActive(this UIBasicSprite _this, bool arg_flag)
    {

        _this.gameObject.SetActive(arg_flag);

    }

    /// <summary>
	/// カラーを指定して変更
	/// </summary>
	public static void SetColor(this UIBasicSprite _this, Color arg_color)
    {

        _this.color = arg_color;

    }

    /// <summary>
	/// アルファ値を指定してカラーを変更
	/// </summary>
	public static void SetColor(this UIBasicSprite _this, float arg_alpha)
    {

        // As for labels, only the alpha changes.
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);

    }

    /// <summary>
	/// カラーとアルファ値を指定してカラーを変更
	/// </summary>
	public static void SetColor(this UIBasicSprite _this, Color arg_color, float arg_alpha)
    {

        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);

    }
        #endregion

    #region UIWidget Extension
    /// <summary>
    /// Finds the left edge from the pivot: left pivots sit on the edge, right pivots lie a full
    /// width to its right, and the rest are centred. A 100-wide centred widget at x 10 has its left
    /// edge at -40.
    /// </summary>
    public static float GetLocalLeft(this UIWidget self)
	{
		switch(self.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return self.transform.localPosition.x;
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.x - self.width;
		default:
			return self.transform.localPosition.x - self.width * 0.5f;
		}
	}

	/// <summary>
	/// 自身の右端座標を返す
	/// </summary>
	/// <returns>右端座標</returns>
	/// <param name="self">All.</param>
	public static float GetLocalRight(this UIWidget self)
	{
		// Mirrors GetLocalLeft: the same centred widget at x 10 has its right edge at 60.
		switch(self.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return self.transform.localPosition.x +  self.width;
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.x;
		default:
			return self.transform.localPosition.x + self.width * 0.5f;
		}
	}
	
	/// <summary>
	/// 自身の下端座標を返す
	/// </summary>
	/// <returns>下端座標</returns>
	/// <param name="self">All.</param>
	public static float GetLocalBottom(this UIWidget self)
	{
		// Finds the bottom edge from the pivot, with top pivots a full height above it and middle
		// pivots half a height; a 50-high widget with a Top pivot at y 0 has its bottom at -50.
		switch(self.pivot)
		{
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.y;
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return self.transform.localPosition.y - self.height;
		default:
			return self.transform.localPosition.y - self.height * 0.5f;
		}
	}
	
	/// <summary>
	/// 自身の上端座標を返す
	/// </summary>
	/// <returns>上端座標</returns>
	/// <param name="self">All.</param>
	public static float GetLocalTop(this UIWidget self)
	{
		// Mirrors GetLocalBottom, so the same widget's top is at 0.
		switch(self.pivot)
		{
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.y + self.height;
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return self.transform.localPosition.y;
		default:
			return self.transform.localPosition.y + self.height * 0.5f;
		}
	}
	
	/// <summary>
	/// 自身のRect座標を返す
	/// </summary>
	/// <returns>Rect座標</returns>
	/// <param name="self">All.</param>
	public static Rect GetRect(this UIWidget self)
	{
		// Width and height always come out as the widget's own width and height, since each pair
		// of edges uses the same pivot. Only the local position and size are used, not the
		// widget's scale.
		var width = self.GetLocalRight() - self.GetLocalLeft();
		var height = self.GetLocalTop() - self.GetLocalBottom();
		return new Rect(self.GetLocalLeft(), self.GetLocalBottom(), width, height);
	}
    #endregion
}
