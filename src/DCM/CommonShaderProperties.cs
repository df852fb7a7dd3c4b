/*
 * Names shader texture properties, with Other for any unlisted property.
 */
using System;

namespace DCM
{
	[Serializable]
	public enum CommonShaderProperties
	{
		_MainTex,
		_BumpMap,
		_Cube,
		_DecalTex,
		_Detail,
		_ParallaxMap,
		Other
	}
}
