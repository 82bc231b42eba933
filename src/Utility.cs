using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
  public static List<string> ArrayListToStringList(ArrayList array)
	{
		List<string> new_List = new List<string>();
		for (int i = 0; i < array.Count; i++)
		{
			string s = Convert.ToString(array[i]);
			new_List.Add(s);
		}
		return new_List;
	}
	
  public static ArrayList DoubleArrayListToArrayList(List<double[]> DoubleArrayList)
    {
      ArrayList arrayList = new ArrayList();
      for (int i = 0; i < DoubleArrayList.Count; i++)
      {
        ArrayList arrayList1 = new ArrayList();
        for (int j = 0; j < DoubleArrayList[i].Length; j++)
        {
          arrayList1.Add(DoubleArrayList[i][j]);
        }
        arrayList.Add(arrayList1);
      }
      return arrayList;
    }
}
