/*
 * Holds one record of process readings tied to a work order: a work order number, integer batch,
 * type and condition codes, and six decimal measurements. Every property is a plain get/set over
 * its own private field with no validation, so any value, including negatives or null, is stored
 * as given. Dispose resets every value rather than releasing resources.
 */
using System;

namespace AutoWeighingSystem.Business.CustomData
{
    public class ProcessParameters:IDisposable
    {
        private string _workOrderNo;
        public string WorkOrderNo 
        {
            get { return _workOrderNo; }
            set { _workOrderNo = value; } 
        }

        private int _batch;
        public int Batch 
        {
            get { return _batch; }
            set { _batch = value; }
        }
        private int _type;
        public int Type 
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Decimal keeps readings in base ten, so a value such as 0.1 is stored exactly.
        /// </summary>
        private decimal _time;
        public decimal Time 
        {
            get { return _time; }
            set { _time = value; }
        }

        private decimal _temperature;
        public decimal Temperature 
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        private decimal _speed;
        public decimal Speed 
        {
            get { return _speed; }
            set { _speed = value; }
        }

        private decimal _pressure;
        public decimal Pressure 
        {
            get { return _pressure; }
            set { _pressure = value; }
        }

        private int _condition;
        public int Condition 
        {
            get { return _condition; }
            set { _condition = value; }
        }

        private decimal _current;
        public decimal Current 
        {
            get { return _current; }
            set { _current = value; }
        }

        private decimal _power;
        public decimal Power
        {
            get { return _power; }
            set { _power = value; }
        }

        /// <summary>
        /// Sets the work order number to an empty string and all nine numeric properties to zero;
        /// nothing blocks further use, so a disposed instance still reads and accepts values.
        /// </summary>
        public void Dispose()
        {
            WorkOrderNo = "";
            Type = 0;
            Time = 0;
            Temperature = 0;
            Speed = 0;
            Condition = 0;
            Current = 0;
            Batch = 0;
            Power = 0;
            Pressure = 0;
        }
    }
}
