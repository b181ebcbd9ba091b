/*
 * Serializable wrapper that holds a single int array field.
 */
using System;

[Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}
