/*
 * A base for splitters. A subclass stores initialShape, then calls StartSplitting, which wraps the
 * shape in a generation-0 Parcel and passes it to the subclass's Split. Split is expected to fill
 * finalParcels and finalSplitLines.
 */
using System.Collections.Generic;

namespace meldefen.Mapping.Parceling
{
    public abstract class AbstractSplitter
    {
        protected MShape initialShape;

        public List<IParcel> finalParcels { get; set; }
        public List<SplitLine> finalSplitLines { get; set; }

        protected virtual void StartSplitting()
        {
            Parcel initParcel = new Parcel(initialShape);
            Split(initParcel);
        }

        protected abstract void Split(IParcel parcel);
    }
}
