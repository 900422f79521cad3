/*
 * Two actions, favorite and unfavorite, for setting or clearing a favorite.
 */
namespace RenveDex.Models
{
    public enum FavoriteAction
    {
        favorite,
        unfavorite
    }
}
