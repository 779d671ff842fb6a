/*
 * Holds a shared State enum for idle, running, attacking and destroyed.
 */
using UnityEngine;

public class Common
{
    public enum State { IDLE, RUN, ATTACK, DESTROYED };
}
