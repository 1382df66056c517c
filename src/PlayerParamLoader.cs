/// <summary>
/// Deserializes one PlayerParam record from the byte buffer in _Data, reading consecutive floats
/// starting at the position _Start. Read fills the fields one after another with ByteToFloat and
/// passes _Start by reference, so every call shares the read position and the loader keeps it after
/// Read returns. The order of the assignments is the record layout itself: moving, adding or
/// removing a line shifts every later value into the wrong field. _Data and _Start belong to the
/// loader and are not set here, so both must be ready before Read is called.
/// </summary>
internal class PlayerParamLoader : ParameterLoader
{
    public PlayerParamLoader()
    {
    }

    /// <summary>
    /// param is taken by ref, so the caller's own variable receives the values. _Start is never
    /// reset in this method, so a second Read on the same loader begins wherever the previous
    /// ByteToFloat call left the position.
    /// </summary>
    public void Read(ref PlayerParam param)
    {
        // move_speed is the first value of the record. All 53 values that follow, down to
        // volley_limit_ang_rate, are read as floats in this fixed order.
        param.move_speed = ByteToFloat(_Data, ref _Start);
        param.pow_receive_topspin_max = ByteToFloat(_Data, ref _Start);
        param.pow_receive_topspin_min = ByteToFloat(_Data, ref _Start);
        param.pow_receive_slice_max = ByteToFloat(_Data, ref _Start);
        param.pow_receive_slice_min = ByteToFloat(_Data, ref _Start);
        param.pow_receive_lob_max = ByteToFloat(_Data, ref _Start);
        param.pow_receive_lob_min = ByteToFloat(_Data, ref _Start);
        param.pow_receive_drop_max = ByteToFloat(_Data, ref _Start);
        param.pow_receive_drop_min = ByteToFloat(_Data, ref _Start);
        param.pow_receive_smash_max = ByteToFloat(_Data, ref _Start);
        param.pow_receive_smash_min = ByteToFloat(_Data, ref _Start);
        param.pow_serve_spin_max = ByteToFloat(_Data, ref _Start);
        param.pow_serve_spin_min = ByteToFloat(_Data, ref _Start);
        param.pow_serve_slice_max = ByteToFloat(_Data, ref _Start);
        param.pow_serve_slice_min = ByteToFloat(_Data, ref _Start);
        param.pow_serve_topslice_max = ByteToFloat(_Data, ref _Start);
        param.pow_serve_topslice_min = ByteToFloat(_Data, ref _Start);
        param.pow_serve_flat_max = ByteToFloat(_Data, ref _Start);
        param.pow_serve_flat_min = ByteToFloat(_Data, ref _Start);
        param.spin_curve_rate = ByteToFloat(_Data, ref _Start);
        param.spin_bound_rate = ByteToFloat(_Data, ref _Start);
        param.sp_rate_top = ByteToFloat(_Data, ref _Start);
        param.sp_rate_slice = ByteToFloat(_Data, ref _Start);
        param.sp_rate_lob = ByteToFloat(_Data, ref _Start);
        param.sp_rate_drop = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_top = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_slice = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_lob = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_drop = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_serve = ByteToFloat(_Data, ref _Start);
        param.sp_gauge_add_smash = ByteToFloat(_Data, ref _Start);
        param.receive_coll_radius = ByteToFloat(_Data, ref _Start);
        param.smash_coll_height = ByteToFloat(_Data, ref _Start);
        param.smash_coll_radius = ByteToFloat(_Data, ref _Start);
        param.ctrl_angle_topspin = ByteToFloat(_Data, ref _Start);
        param.ctrl_angle_slice = ByteToFloat(_Data, ref _Start);
        param.ctrl_angle_lob = ByteToFloat(_Data, ref _Start);
        param.ctrl_angle_drop = ByteToFloat(_Data, ref _Start);
        param.ctrl_angle_smash = ByteToFloat(_Data, ref _Start);
        param.charge_add_frame = ByteToFloat(_Data, ref _Start);
        param.charge_add_sp_rate = ByteToFloat(_Data, ref _Start);
        param.charge_add_mot_rate = ByteToFloat(_Data, ref _Start);
        param.charge_frame_max = ByteToFloat(_Data, ref _Start);
        param.move_front_shot_rate = ByteToFloat(_Data, ref _Start);
        param.move_back_shot_rate = ByteToFloat(_Data, ref _Start);
        param.plunge_dist = ByteToFloat(_Data, ref _Start);
        param.plunge_time = ByteToFloat(_Data, ref _Start);
        param.plunge_height = ByteToFloat(_Data, ref _Start);
        param.receive_lob_speed = ByteToFloat(_Data, ref _Start);
        param.base_mot_rate = ByteToFloat(_Data, ref _Start);
        param.best_serve_mot_rate = ByteToFloat(_Data, ref _Start);
        param.volley_limit_sp_rate = ByteToFloat(_Data, ref _Start);
        // This is the last field read, so anything after it in _Data is left for whatever next
        // reads from _Start.
        param.volley_limit_ang_rate = ByteToFloat(_Data, ref _Start);
    }
}
