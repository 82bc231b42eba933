/*
 * Converts between list shapes. One converts each element of an ArrayList to a string with
 * Convert.ToString. The other turns a list of double arrays into an ArrayList of row ArrayLists
 * holding the same numbers in the same order; StageDataSaveSystem stores a stage in this form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
  public static List<string> ArrayListToStringList(ArrayList array)
	{
		List<string> strings = new List<string>();
		for (int i = 0; i < array.Count; i++)
		{
			strings.Add(Convert.ToString(array[i]));
		}
		return strings;
	}
	
  public static ArrayList DoubleArrayListToArrayList(List<double[]> DoubleArrayList)
    {
      ArrayList rows = new ArrayList();
      for (int i = 0; i < DoubleArrayList.Count; i++)
      {
        ArrayList row = new ArrayList();
        for (int j = 0; j < DoubleArrayList[i].Length; j++)
        {
          row.Add(DoubleArrayList[i][j]);
        }
        rows.Add(row);
      }
      return rows;
    }
}
