/*
 * Holds one spin reward: a type label, an amount and a knife name, set only by the constructor.
 * ToString prints all three.
 */
namespace Assets.game.logic.account {

	public class SpinReward {	
		public SpinReward( string type, int amount, string knife ){
			this.type = type;
			this.amount = amount;
			this.knife = knife;
		}

        public string type { get; private set; }
        public int amount { get; private set; }
        public string knife { get; private set; }

		public override string ToString(){
			return string.Format ("[SpinReward: type={0}, amount={1}, knife={2}]", type, amount, knife);
		}
	}
}
