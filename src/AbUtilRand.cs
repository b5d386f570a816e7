using System.Collections.Generic;

public static class AbUtilRand {
	static System.Random random=new System.Random();
	
	/// <summary>A value from min to max, both included.</summary>
	public static int RandRange(int min, int max){
		return max<min ? min : random.Next(min, max+1);
	}
	
	/// <summary>count distinct values from min up to, not including, max.</summary>
	public static int[] RandRangeSeq(int min, int max, int count){
		List<int> pool=new List<int>();
		for(int i=min;i<max;i++)
			pool.Add(i);
		int[] result=new int[System.Math.Min(count, pool.Count)];
		for(int i=0;i<result.Length;i++){
			int k=random.Next(pool.Count);
			result[i]=pool[k];
			pool.RemoveAt(k);
		}
		return result;
	}
}
