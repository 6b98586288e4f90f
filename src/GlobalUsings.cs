// Unity's .NET profile has no System.Index or System.Range: in the game these names mean its own types.
global using Index = Survival.Islands.Data.Index;
global using Range = Survival.Helpers.Range;
