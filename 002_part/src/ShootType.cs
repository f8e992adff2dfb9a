/*
 * How a shot moves: Linear, Straight, PingPong (shootObject, damageObjectController).
 */
using System;

[Serializable]
public enum ShootType
{
	Linear,
	Straight,
	PingPong
}
