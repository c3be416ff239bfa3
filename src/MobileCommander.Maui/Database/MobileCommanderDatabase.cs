/*
 * Stores model types in one SQLite file at Constants.DatabasePath, using generic per-type table
 * calls. The async methods share one SQLiteAsyncConnection that opens on first use and stays open.
 * The synchronous Get opens its own SQLiteConnection, reads, then closes it and drops it.
 * SaveAsync chooses between update and insert by whether Id is zero.
 */
using MobileCommander.Maui.Interfaces;
using SQLite;

namespace MobileCommander.Maui.Database;

public class MobileCommanderDatabase
{
    #region Private Members

    private SQLiteAsyncConnection? _databaseAsync;
    private SQLiteConnection? _database;

    #endregion

    public MobileCommanderDatabase()
    {
    }

    #region Private Methods

    /// <summary>
    /// CreateTableAsync runs on every call, not only when the connection first opens, so a type
    /// used for the first time still gets its table.
    /// </summary>
    private async Task InitAsync<T>() where T : new()
    {
        if (_databaseAsync is not null)
        {
            await _databaseAsync.CreateTableAsync<T>();
            return;
        }

        _databaseAsync = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
        await _databaseAsync.CreateTableAsync<T>();
    }

    /// <summary>
    /// The table is created only when the connection opens. Cleanup clears _database after each
    /// Get, so every Get opens the connection and creates the table again.
    /// </summary>
    private void Init<T>() where T : new()
    {
        if (_database is not null)
        {
            return;
        }

        _database = new SQLiteConnection(Constants.DatabasePath, Constants.Flags);

        _ = _database.CreateTable<T>();
    }

    private void Cleanup()
    {
        if (_database is not null)
        {
            _database.Close();
        }

        _database = null;
    }

    #endregion

    #region Public Methods

    #region Async Version

    public async Task<List<T>> GetAsync<T>() 
        where T : new()
    {
        await InitAsync<T>();
        return await _databaseAsync!.Table<T>().ToListAsync();
    }

    #endregion

    #region Non-Async version

    public List<T>? Get<T>() where T : new()
    {
        Init<T>();
        
        var result = _database?.Table<T>().ToList();

        Cleanup();

        return result;
    }

    #endregion

    #region Async/Non-Async Version

    public async Task<T> GetAsync<T>(int id)
        where T : IIdentifiable, new()
    {
        await InitAsync<T>();
        
        // If no row matches the id, FirstOrDefaultAsync returns default(T).
        return await _databaseAsync!.Table<T>().Where(i => i.Id == id).FirstOrDefaultAsync();
    }

    #endregion

    #region Async Version

    public async Task<int> SaveAsync<T>(T item) where T : IIdentifiable, new()
    {
        await InitAsync<T>();
        
        // An Id of 0 means the item is not stored yet. For example, an item with Id 0 is inserted,
        // and an item with Id 5 is updated.
        return item.Id != 0 
                ? await _databaseAsync!.UpdateAsync(item) 
                : await _databaseAsync!.InsertAsync(item);
    }

    #endregion

    #region Async Version

    public async Task<int> DeleteAsync<T>(T item) where T : new()
    {
        await InitAsync<T>();
        
        return await _databaseAsync!.DeleteAsync(item);
    }

    #endregion

    #region Async Version

    public async Task<int> DeleteAllAsync<T>() where T : new()
    {
        await InitAsync<T>();
        
        return await _databaseAsync!.DeleteAllAsync<T>();
    }

    #endregion

    #endregion
}
