/*
 * Factory that returns a new FacebookController as the ISocial implementation on every call.
 */
using UnityEngine;

public class FabricSocial
{
    public static ISocial GetSocial()
    {
        return new FacebookController();
    }
}
