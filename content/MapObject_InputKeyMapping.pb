<
ObservationCameraCancelObservationCamera"East:Cancel