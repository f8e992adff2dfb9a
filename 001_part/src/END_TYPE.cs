/*
 * Has the same members as DIE_TYPE, but as a separate type that does not convert implicitly.
 */
using System;

[Serializable]
public enum END_TYPE
{
	DESTROY,
	SEND_HEALTH_0
}
