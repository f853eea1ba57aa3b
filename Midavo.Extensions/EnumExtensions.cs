using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Midavo.Extensions
{
    /// <summary>
    /// Extension methods for enums and their Description labels.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Lista os valores do enum com a sua descrição como chave
        /// </summary>
        /// <typeparam name="T">Tipo do Enum</typeparam>
        /// <returns>Pares descrição / valor pela ordem do enum</returns>
        public static ReadOnlyCollection<KeyValuePair<string, T>> GetValues<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>()
                .Select(v => new KeyValuePair<string, T>(((Enum)(object)v).GetDescriptionValue(), v))
                .ToList().AsReadOnly();
        }

        /// <summary>
        /// Devolve o texto do atributo Description do valor, ou o seu nome quando não o tem
        /// </summary>
        /// <param name="Value">Valor do enum</param>
        /// <returns>Descrição</returns>
        public static string GetDescriptionValue(this Enum Value)
        {
            var field = Value.GetType().GetField(Value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return attribute?.Description ?? Value.ToString();
        }
    }
}
