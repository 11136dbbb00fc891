/*
 * Immutable struct of three flags (update bounds, continue offset, add events) that only its
 * constructor sets. AnimatingSpriteComponent keeps one per sprite-sheet name, and its default
 * value has all three flags false.
 */
namespace iQualevia
{
	internal struct AnimationProcessingOptions
	{
		private readonly bool _updateBounds;
		private readonly bool _continueOffset;
		private readonly bool _addEvents;

		public AnimationProcessingOptions(bool updateBounds, bool continueOffset, bool addEvents)
		{	
			_updateBounds = updateBounds;
			_continueOffset = continueOffset;
			_addEvents = addEvents;
		}

		public bool AddEvents
		{
			get { return _addEvents; }
		}

		public bool ContinueOffset
		{
			get { return _continueOffset; }
		}

		public bool UpdateBounds
		{
			get { return _updateBounds; }
		}
	}
}
