/*
 * Gives untyped enumeration over a CharacterDamage: every GetEnumerator call builds a new
 * CharacterDeathEnumerator bound to that same component.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class CharacterDamageRoutine : GenericGenerator<object> {
		internal CharacterDamage characterDamage;
		public CharacterDamageRoutine( CharacterDamage characterDamage ) {
			this.characterDamage = characterDamage;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new CharacterDeathEnumerator(characterDamage);
		}
	}
}
