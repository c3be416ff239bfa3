using MobileCommander.Maui.Interfaces;

using SQLite;

namespace MobileCommander.Maui.Models;

/// <summary>
/// AppError
/// </summary>
/// <remarks>
/// Repository Pattern - Store data in a SQLite database. Create, Read (All or specific), Update, Delete.
/// Microsoft Docs Ref: https://docs.microsoft.com/en-us/dotnet/api/system.sqlite.sqliteasyncconnection?view=AppError-dotnet-plat-ext-6.0
/// Code Maze Ref: https://code-maze.com/maui-sqllite/
/// </remarks>
public class AppError : IIdentifiable
{
    /// <summary>
    /// SQLite fills Id on insert because of AutoIncrement, so new errors should leave it at zero.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string? ErrorMessage { get; set; }
}
