using MobileCommander.Maui.Models.DMT4760B;

using ShopifySharp;

using SQLite;

using System.Collections.ObjectModel;

namespace MobileCommander.Maui.Repositories.DMT4760B;

/// <summary>
/// MoodRepository
/// </summary>
/// <remarks>
/// Repository Pattern - Store data in a SQLite database. Create, Read (All or specific), Update, Delete.
/// Microsoft Docs Ref: https://docs.microsoft.com/en-us/dotnet/api/system.sqlite.SQLiteAsyncConnection?view=MOODDB-dotnet
/// Code Maze Ref: https://code-maze.com/xamarin-forms-sqlite-database/
/// </remarks>
public class MoodRepository
{
    /// <summary>
    /// Default only; the single constructor always replaces it.
    /// </summary>
    private readonly string _dbPath = "MobileCommanderSQLite.db3";

    /// <summary>
    /// Created lazily in Init, and stays null until a method that calls Init has run.
    /// </summary>
    private SQLiteAsyncConnection? db;

    public ObservableCollection<Mood>? moodList;

    public string? StatusMessage { get; set; }

    public MoodRepository(string dbPath)
        => _dbPath = dbPath;

    /// <summary>
    /// AddAllMoodsAsync
    /// </summary>
    /// <remarks>
    /// Call the database and get all moods and add them to a list.
    /// </remarks>
    public async Task AddAllMoodsAsync()
    {
        // Does not call Init, so db must already be open. The caller must also assign moodList
        // beforehand.
        var allMoods = await db!.Table<Mood>().ToListAsync();

        foreach (var mood in allMoods)
        {
            moodList!.Add(mood);
        }
    }

    private async Task Init()
    {
        if (db is not null)
        {
            return;
        }

        // db is assigned before seeding, so the AddNewMood calls below find it set and return from
        // Init instead of recursing.
        db = new SQLiteAsyncConnection(_dbPath);
        await db!.CreateTableAsync<Mood>();

        // Seeds four moods the first time this instance initialises.
        await AddNewMood("Happy");
        await AddNewMood("Tired");
        await AddNewMood("Stressed");
        await AddNewMood("Sad");
    }

    /// <summary>
    /// AddNewMood
    /// </summary>
    /// <remarks>
    /// Call the database and add a specific mood to the data store.
    /// </remarks>
    public async Task AddNewMood(string name)
    {
        // Failures, including an empty or null name, never throw out of this method; they are
        // reported in StatusMessage.
        int result = 0;
        try
        {
            await Init();

            // Basic validation
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("Valid name required");
            }

            // Basic logic to add a mood
            result = await db!.InsertAsync(new Mood { Name = name });
            StatusMessage = $"{result} record(s) added [Name: {name})";
        }
        catch (Exception ex)
        {
            StatusMessage = $"Failed to add {name}. Error: {ex.Message}";
        }
    }

    /// <summary>
    /// GetAllMoods
    /// </summary>
    /// <remarks>
    /// Call the database and return all moods.
    /// </remarks>
    public async Task<List<Mood>> GetAllMoods()
    {
        try
        {
            await Init();

            return await db!.Table<Mood>().ToListAsync();
        }
        catch (Exception ex)
        {
            StatusMessage = $"Failed to retrieve data. {ex.Message}";
        }

        // Reached only after a failure. Callers get an empty list and must read StatusMessage to
        // tell it apart from an empty table.
        return new List<Mood>();
    }
}
