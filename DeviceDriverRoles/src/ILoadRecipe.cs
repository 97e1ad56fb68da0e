/*
 * Contract for loading a recipe by name and holding that name.
 */
namespace DeviceDriverRoles
{
    public interface ILoadRecipe
    {
        void LoadRecipe(string aName);
        string RecipeName { get; set; }
    }
}
