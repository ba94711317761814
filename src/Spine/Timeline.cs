using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// Apply receives both the previous and the current time, so the span between two calls is
	/// known.
	/// </summary>
	public interface Timeline {
		/** @param lastTime May be -1.
		 * @param time May be < the first time in the timeline. */
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
	}
}
