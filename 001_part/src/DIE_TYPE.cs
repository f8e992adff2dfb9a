/*
 * Has the same members as END_TYPE, but as a separate type that does not convert implicitly.
 */
using System;

[Serializable]
public enum DIE_TYPE
{
	DESTROY,
	SEND_HEALTH_0
}
