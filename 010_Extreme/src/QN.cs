/*
 * Holds six double values in private fields behind properties; each value is zero until assigned,
 * because the empty constructor sets nothing.
 */
namespace Extreme
{
    class QN
    {
        public QN()
        { }

        private double _value1;

        public double Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        private double _value2;

        public double Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        private double _value3;

        public double Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }

        private double _value4;

        public double Value4
        {
            get { return _value4; }
            set { _value4 = value; }
        }

        private double _value5;

        public double Value5
        {
            get { return _value5; }
            // This setter is protected internal, so only code in the same assembly or in a derived
            // class can assign Value5, while Value1 to Value4 can be set by any caller.
            protected internal set { _value5 = value; }
        }

        private double _value6;

        public double Value6
        {
            get { return _value6; }
            // Value6 has the same restricted setter as Value5.
            protected internal set { _value6 = value; }
        }
    }
}
