/*
 * Lets a Nullable reference be used as a bool that is true when it is not null.
 */
using UnityEngine;

public class Nullable
{
	public static implicit operator bool(Nullable o)
	{
		return (o != null);
	}
}
