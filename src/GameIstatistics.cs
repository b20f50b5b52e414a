/*
 * Static counters for one run; the score is the truncated distance plus 50 per kill, so 123.7 and
 * 4 kills give 323.
 */
using UnityEngine;

public class GameIstatistics : MonoBehaviour {
	public static float distance=0;
	public static int killCount;
	
	
	public static void reset()
	{
		distance=0;
		killCount=0;
	}
	
	public static int getScore()
	{
		return (int)distance + killCount*50;
	}
}
