using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface IReferenceEntity
    {
        string Code { get; set; }
    }
}
