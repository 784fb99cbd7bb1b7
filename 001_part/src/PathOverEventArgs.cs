/*
 * Empty EventArgs subclass, so its handlers receive no extra data.
 */
using System;

public class PathOverEventArgs : EventArgs
{
}
