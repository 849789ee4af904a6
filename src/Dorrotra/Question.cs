/*
 * Plain data holder for one question; chapter starts at -1 and every string starts empty.
 */
using System;

namespace Dorrotra {
	public class Question  {
		public int chapter = -1;
		public string id = String.Empty;
		public string text = String.Empty;
		public string a = String.Empty;
		public string b = String.Empty;
		public string c = String.Empty;
		public string answer = String.Empty;		
	}
	

}
