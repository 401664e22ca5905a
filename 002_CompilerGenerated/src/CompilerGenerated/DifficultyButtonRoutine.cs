using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh DifficultyButtonEnumerator that acts on the same button.
	/// </summary>
	[System.Serializable]
	internal sealed class DifficultyButtonRoutine : GenericGenerator<WaitForSeconds> {
		internal DifficultyButton difficultyButton;
		public DifficultyButtonRoutine( DifficultyButton difficultyButton ) {
			this.difficultyButton = difficultyButton;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new DifficultyButtonEnumerator(difficultyButton);
		}
	}
}
