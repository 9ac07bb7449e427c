&
ObservationCameraObservationCamera