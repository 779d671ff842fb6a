/*
 * Adds nothing, so iOS gets JsbBase's default bridge behavior.
 */
using UnityEngine;

public class JsbIos:JsbBase
{
    
}
