/*
 * Formation shapes are numbered 0 to 8 in declaration order; NONE is set apart at 100.
 */
using System;

[Serializable]
public enum FormationStatus
{
	CIRCLE,//円陣
	FISHSKIN,//魚鱗
	CRANEWING,//鶴翼
	ECHELON,//雁行
	CRESCENTMOON,//三日月
	SINGLE_LINE,//単横陣
	DOUBLE_LINE,//複列陣
	ALLOW,//長蛇
	DRAGONSWIRL,//竜巻
	NONE = 100
}
