/*
 * Ways an object returns to its start: moving back, jumping back, or staying put.
 */
using UnityEngine;

public enum ReturnMode
{
    MoveToStart,
    JumpToStart,
    Stay
}
