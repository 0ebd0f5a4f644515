/*
 * Serializable container holding a single itemId string.
 */
using System;
using UnityEngine;

[Serializable]
public class NewUserResponse
{
    public string itemId;

    public NewUserResponse() { }
}
