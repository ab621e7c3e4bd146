// Espace de noms propre à l'application, importé par FontManager (aucun type n'y est utilisé).
namespace userInterface
{
}
