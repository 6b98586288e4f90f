/*
 * Declares a serializable recipe type that has no fields to carry data.
 */
using System;

namespace Save.Models
{
    [Serializable]
    public class RecipeJson
    {
        
    }
}
