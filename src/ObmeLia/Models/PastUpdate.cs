/*
 * Plain record of a past update: numeric id, name, and date kept as text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PropertyChanged;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class PastUpdate
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Date { get; set; }
}
