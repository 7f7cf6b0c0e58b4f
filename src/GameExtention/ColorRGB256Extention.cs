/*
 * A colour from 0-255 channel values, next to the HSV extensions of ColorExtention.
 */
using UnityEngine;

namespace GameExtention{

	public static class ColorRGB256Extention{

		/// <summary>
		/// 拡張メソッド　0～255のRGBから色を作る
		/// (40, 35, 65) gives the colour of code 0x282341; alpha is 1 and the colour it is called on
		/// is not used. Each value keeps its low 8 bits, as in MyExtention.ColorCodeToColor.
		/// </summary>
		public static Color ColorFrom256RGB(this Color self,int r,int g,int b){
			int colorcode = ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
			return colorcode.ColorCodeToColor();
		}
	}

}
