namespace Assets.Code.Firefighters {
	/// <summary>Something in a level that does its part once the level has loaded.</summary>
	public interface IOnLevelLoad {
		void run();
	}
}
