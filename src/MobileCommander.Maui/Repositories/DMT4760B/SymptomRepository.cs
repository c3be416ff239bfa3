using MobileCommander.Maui.Models.DMT4760B;

using ShopifySharp;

using SQLite;

using System.Collections.ObjectModel;

namespace MobileCommander.Maui.Repositories.DMT4760B;

/// <summary>
/// SymptomRepository
/// </summary>
/// <remarks>
/// Repository Pattern - Store data in a SQLite database. Create, Read (All or specific), Update, Delete.
/// Microsoft Docs Ref: https://docs.microsoft.com/en-us/dotnet/api/system.sqlite.SQLiteAsyncConnection?view=SYMPTOMDB-dotnet
/// Code Maze Ref: https://code-maze.com/xamarin-forms-sqlite-database/
/// </remarks>
public class SymptomRepository
{
    /// <summary>
    /// Default only; the single constructor always replaces it.
    /// </summary>
    private readonly string _dbPath = "MobileCommanderSQLite.db3";

    /// <summary>
    /// Created lazily in Init, and stays null until a method that calls Init has run.
    /// </summary>
    private SQLiteAsyncConnection? db;

    public ObservableCollection<Symptom>? symptomList;

    public string? StatusMessage { get; set; }

    public SymptomRepository(string dbPath)
        => _dbPath = dbPath;

    /// <summary>
    /// AddAllSymptomsAsync
    /// </summary>
    /// <remarks>
    /// Call the database and get all symptoms and add them to a list.
    /// </remarks>
    public async Task AddAllSymptomsAsync()
    {
        // Does not call Init, so db must already be open. The caller must also assign symptomList
        // beforehand.
        var allSymptoms = await db!.Table<Symptom>().ToListAsync();

        foreach (var symptom in allSymptoms)
        {
            symptomList!.Add(symptom);
        }
    }

    private async Task Init()
    {
        if (db is not null)
        {
            return;
        }

        // db is assigned before seeding, so the AddNewSymptom calls below find it set and return
        // from Init instead of recursing.
        db = new SQLiteAsyncConnection(_dbPath);
        await db!.CreateTableAsync<Symptom>();

        // Seeds four symptoms the first time this instance initialises.
        await AddNewSymptom("Cramping");
        await AddNewSymptom("Bloating");
        await AddNewSymptom("Acne");
        await AddNewSymptom("Headache");
    }

    /// <summary>
    /// AddNewSymptom
    /// </summary>
    /// <remarks>
    /// Call the database and add a specific symptom to the data store.
    /// </remarks>
    public async Task AddNewSymptom(string name)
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

            // Basic logic to add a symptom
            result = await db!.InsertAsync(new Symptom { Name = name });
            StatusMessage = $"{result} record(s) added [Name: {name})";
        }
        catch (Exception ex)
        {
            StatusMessage = $"Failed to add {name}. Error: {ex.Message}";
        }
    }

    /// <summary>
    /// GetAllSymptoms
    /// </summary>
    /// <remarks>
    /// Call the database and return all symptoms.
    /// </remarks>
    public async Task<List<Symptom>> GetAllSymptoms()
    {
        try
        {
            await Init();

            return await db!.Table<Symptom>().ToListAsync();
        }
        catch (Exception ex)
        {
            StatusMessage = $"Failed to retrieve data. {ex.Message}";
        }

        // Reached only after a failure. Callers get an empty list and must read StatusMessage to
        // tell it apart from an empty table.
        return new List<Symptom>();
    }
}
