/*
 * Gives stored models an integer Id, which the database uses for lookup and for choosing between
 * insert and update.
 */
namespace MobileCommander.Maui.Interfaces;

public interface IIdentifiable
{
    int Id { get; set; }
}
