using System;

namespace System.Runtime.CompilerServices
{
    //
    // Resumo:
    //     Especifica a anulabilidade de tipos de referência no campo, parâmetro, valor
    //     de retorno, ou membro genérico de tipo, método ou delegado.
    //     Esta classe não pode ser herdada.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        //
        // Resumo:
        //     Inicializa uma nova instância da classe System.Runtime.CompilerServices.NullableAttribute
        //     usando o valor de anulabilidade especificado.
        //
        // Parâmetros:
        //   value:
        //     Um sinalizador de anulabilidade.
        public NullableAttribute(byte value)
        {
            NullableFlags = new byte[1]
            {
                value
            };
        }

        //
        // Resumo:
        //     Inicializa uma nova instância da classe System.Runtime.CompilerServices.NullableAttribute
        //     usando os avisos de anulabilidade especificados.
        //
        // Parâmetros:
        //   value:
        //     O avisos de anulabilidade.
        public NullableAttribute(byte[] value)
        {
            NullableFlags = value;
        }
    }
}
