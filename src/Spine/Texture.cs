using System;

namespace Spine {
	/// <summary>
	/// Values are implicit from 0. Inserting a member shifts later ones.
	/// </summary>
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}

	/** <p>
	 * An interface for loading platform texture objects.
	 * <p>
	 * See {@link TextureAtlas}. */
	public interface TextureLoader {
		void Load (AtlasPage page, String path);

		/// <summary>
		/// Object resolves to System.Object here, so any texture type can be passed.
		/// </summary>
		void Unload (Object texture);
	}
}
