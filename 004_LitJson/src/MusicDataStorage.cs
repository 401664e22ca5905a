/*
 * ScriptableObject holding the music and ambient zone tables; each SoundData is a polygon zone
 * with a file name, replay delay and instance flag.
 */
using System;
using UnityEngine;

public class MusicDataStorage : ScriptableObject {
	//JSON에 포함되어 있어야하는 데이터
	public SoundData[] musicDatas = new SoundData[0];
	public SoundData[] ambientDatas = new SoundData[0];
	
	//JSON에 서식 형태
	[Serializable]//Json 데이터 형태
	public class SoundData {
		public int index;
		public string name;
		public Vector2[] points;
		public string fileName;
		public int delay;
		public int bInstanceFlag;
		
		
		/// <summary>
		/// Casts a horizontal segment from x -30000 to 30000 through point across each edge, the
		/// last wrapping to the first, counting hits left and right; a different instance flag
		/// never matches.
		/// </summary>
		public bool Contains(Vector2 point, bool bIns) {
			if(bIns != GetInstanceFlag()) return false;	//인스턴스맵은 해당맵이 아닌 경우 음악을 최신화 하지 않음
			
			int CrossCountLeft = 0;
			int CrossCountRight = 0;
			
			for(int i=0; i<points.Length; i++) {
				float x1 = -30000; float y1 = point.y;
				float x2 = 30000; float y2 = point.y;
				
				float x3 = points[i].x; float y3 = points[i].y;
				float x4 = points[(i+1 != points.Length ? i+1 : 0)].x; float y4 = points[(i+1 != points.Length ? i+1 : 0)].y;
				
				// Horizontal edges share the segment's slope and are skipped.
				if((y2-y1)/(x2-x1) != (y4-y3)/(x4-x3)) {
					float d = ((x2-x1)*(y4-y3)) - ((y2-y1)*(x4-x3));
					if (d != 0) {
						float ua = (((y1-y3)*(x4-x3)) - ((x1-x3)*(y4-y3))) / d;
						float ub = (((y1-y3)*(x2-x1)) - ((x1-x3)*(y2-y1))) / d;
						
						if (ua >= 0 && ua <= 1 && ub >= 0 && ub <=1) {
							Vector2 dg = new Vector2(x1 + (ua * (x2-x1)), y1 + (ua * (y2-y1)));
							if ( dg.x < point.x) CrossCountLeft++;
							else CrossCountRight++;
						}
					}
				}
			}
			
			// Needs both counts odd: square (0,0)-(10,10) with point (5,5) gives one hit each
			// side, true; (15,5) gives two left, false.
			if ((CrossCountLeft % 2 == 1) && (CrossCountRight % 2 == 1)) return true;
			
			return false;
		}

		public bool GetInstanceFlag() {
			return (bInstanceFlag == 1 ? true : false);
		}
	}
}
