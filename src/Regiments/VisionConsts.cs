namespace meldefen.Regiments
{
    public static class VisionConsts
    {
        /// <summary>
        /// Height added to both ends of artillery line-of-sight casts.
        /// </summary>
        public const float LOS_RAISED_HEIGHT = 6f;
        private const float _GuaranteedVision = 125;
        public static readonly float GuaranteedVision = _GuaranteedVision; //units can always see targets within this range even if the targets are behind hard obscurance and other types of cover

        private const float _MaxVisionLimit = 1000;
        /// <summary>
        /// Scaled by the global vision-range override, so it is read on each access instead of
        /// being a constant.
        /// </summary>
        public static float MaxVisionLimit => _MaxVisionLimit * GLOBALOVERRIDES.VISRANGE_MOD;

        public const float CoverPushout = 40; //by how much shorten a line when calculating the cover

        public const float HillVisionRangeBonus = 65;

        public const float ClearThicknessMult = 1f;
        public const float WeakCoverThicknessMult = 2.5f;
        public const float StandardCoverThicknessMult = 4;
        public const float StrongCoverThicknessMult = 8;
        public const float HedgeVisionMult = 0.75f;

        /// <summary>
        /// With a limit of 80, cover can cut at most 80 units from the vision range.
        /// </summary>
        public const float RealThicknessLimit = 80; //limits visreduction to up to 80

        private const float _BestSensorVision = 800; //the best senosr's vision
        /// <summary>
        /// With VISRANGE_MOD at 1.5 this becomes 1200.
        /// </summary>
        public static float BestSensorVision => _BestSensorVision * GLOBALOVERRIDES.VISRANGE_MOD;

        public const float LOSBlockHeight = 12f; //used in calc vis

    }
}
