using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Mono's WCF hands the serializer of a synchronous operation none of the operation's known
    /// types (ServiceKnownType), so an object[] sent where the contract says object could be
    /// neither written nor read. This serializer behavior passes them on; elsewhere it changes
    /// nothing.
    /// </summary>
    internal class TiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        private TiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidos(operacion));
            }
        }
    }
}
