namespace CachedElements
{
    /// <summary>
    /// The toon shaders are loaded with the base toon materials (Materials.LoadBaseToonMaterial);
    /// Load only marks the set as ready, as Materials.Load does.
    /// </summary>
    public class Shaders
    {
        public static bool IsLoaded = false;

        public static void Load()
        {
            if (IsLoaded) return;

            IsLoaded = true;
        }
    }
}
