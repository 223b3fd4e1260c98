using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface IEntity
    {
        Guid Uid { get; set; }
    }
}
